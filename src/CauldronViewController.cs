/*
 * Runs the cauldron screen. Enabling the component requests cauldron status, and the first status
 * reply loads a background tile from cauldron XML. When the background is done, Witch and
 * PresummonDazzle tiles are loaded under the resulting Background transform. A preload bar follows
 * each phase. Once both second-phase loaders have finished every asset, loaded or failed, Update
 * starts a StateMachine at WarmupState with the shared CauldronStateContext and advances it every
 * frame. Disabling tears all of this down, and the other methods build localization keys from
 * award data, sum currency awards and route help and shop actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Wellezo.Core.Serialization;
using RSG;

public class CauldronViewController : HomeViewController
{
    #region Variables

    // Game Objects
    public PreloadBar preloadBar;
    public GameObject innerPanel;
    public CauldronAwardDisplayController awardPanelPrefab;
    public HomeScenePopupController popupsController;
    public HomeSceneController homeSceneController;

    // Cauldron FSM
    public StateMachine cauldronFSM;
    /// <summary>
    /// Shared with the cauldron states and filled in stages (Tiles, Background, Witch,
    /// PresummonDazzle and their loaders) as loading proceeds; RestartCauldron replaces it with a
    /// new instance.
    /// </summary>
    protected CauldronStateContext context = new CauldronStateContext();

    // delegates
    protected delegate void HandleProgressDelegate(XmlAssetLoader.XmlAssetEventData e);
    
    // asset loader members
    protected HandleProgressDelegate m_handleProgressWitch = null;
    /// <summary>
    /// Hold the progress handlers passed to InitializeLoader; each one serves both the load and the
    /// fail event of its loader.
    /// </summary>
    protected HandleProgressDelegate m_handleProgressPresummonDazzle = null;
    /// <summary>
    /// The background loader sits on this GameObject; the witch and dazzle loaders are added to the
    /// Background object once it exists.
    /// </summary>
    protected XmlAssetLoader m_xmlAssetLoaderBackground = null;
    protected XmlAssetLoader m_xmlAssetLoaderWitch = null;
    protected XmlAssetLoader m_xmlAssetLoaderPresummonDazzle = null;

    // constants
    private const string MUSIC_FILENAME = "Sound/Cauldron/CauldronMusic";

    // private data members
    private int m_totalAssetCount = 0;
    /// <summary>
    /// Set once a loader has seen every asset loaded or failed; the state machine starts only when
    /// both flags are true.
    /// </summary>
    private bool m_isLoadedWitch = false;
    private bool m_isLoadedPresummonDazzle = false;
    /// <summary>
    /// Lets Update skip the readiness check after the machine is running; CleanupCauldron clears it
    /// again.
    /// </summary>
    private bool m_isStateMachineStarted = false;

    #endregion

    #region Life Cycle

    public override void SetActive(bool show)
    {
        Debug.LogFormat("Setting CauldronViewController active to: {0}", show);
        base.SetActive(show);
    }

    /// <summary>
    /// Yields until the service wait completes; nothing further runs after it.
    /// </summary>
    private IEnumerator Start()
    {        
        Debug.Log("Starting CauldronViewController");
        yield return new WaitForServiceInitialization();
    }

    private void OnEnable()
    {
        Debug.Log("Enabling CauldronViewController.");

        // Each enable starts a full load cycle from scratch, matched by CleanupCauldron on
        // disable.
        RestartCauldron();
    }

    private void OnDisable()
    {
        Debug.Log("Disabling CauldronViewController.");
        CleanupCauldron();
    }

    private void OnDestroy()
    {
        Debug.Log("Destroying CauldronViewController.");

        // Both handlers are removed so either phase is covered; removing a handler that is not
        // subscribed has no effect on a C# event.
        GlobalServiceLocator.CauldronService.OnCauldronStatus -= HandleCauldronDataInitialized;
        GlobalServiceLocator.CauldronService.OnCauldronStatus -= HandleUpdateCauldronData;
    }
    #endregion

    #region Private Methods
    private void RestartCauldron()
    {
        Debug.Log("Starting Cauldron. Requesting Cauldron Status.");
        // A new context drops Tiles, Background and loader references left from an earlier cycle.
        context = new CauldronStateContext();
        // Subscribed before the request so the reply is not missed; on its first call the handler
        // swaps itself for HandleUpdateCauldronData.
        GlobalServiceLocator.CauldronService.OnCauldronStatus += HandleCauldronDataInitialized;
        GlobalServiceLocator.CauldronService.RequestCauldronStatus(false);

        // reset audio
        StopMusic(null);
        PlayMusic(MUSIC_FILENAME, true, AudioController.AudioChannel.Music);
    }

    /// <summary>
    /// Undoes RestartCauldron and both loading phases. The machine is interrupted before its
    /// reference is cleared, and the flags are reset last.
    /// </summary>
    private void CleanupCauldron()
    {
        // cleanup audio
        StopMusic(null);

        // cleanup existing state machine
        if (cauldronFSM != null)
        {
            // Lets the running states react to the kill token before the machine reference is
            // dropped further down.
            cauldronFSM.SendInterrupt(BaseCauldronState.KILL_CAULDRON_TOKEN);
        }

        // clean delegates
        GlobalServiceLocator.CauldronService.OnCauldronStatus -= HandleCauldronDataInitialized;
        GlobalServiceLocator.CauldronService.OnCauldronStatus -= HandleUpdateCauldronData;

        // disable preloader
        if (preloadBar != null)
        {
            preloadBar.gameObject.SetActive(false);
        }

        // destroy any remaining coroutines
        StopAllCoroutines();

        // destroy asset loaders
        Destroy(m_xmlAssetLoaderWitch);
        Destroy(m_xmlAssetLoaderPresummonDazzle);
        Destroy(m_xmlAssetLoaderBackground);

        // unload remaining assets
        cauldronFSM = null;
        // Destroying every child of innerPanel also removes the Background tree, including the
        // Witch and PresummonDazzle objects parented under it.
        int childCount = innerPanel.transform.childCount;
        for (int i = childCount - 1; i >= 0; i--)
        {
            Destroy(innerPanel.transform.GetChild(i).gameObject);
        }

        // clear remaining data members
        m_totalAssetCount = 0;
        // With the flags cleared, Update cannot start a machine until a new load cycle finishes.
        m_isStateMachineStarted = false;
        m_isLoadedWitch = false;
        m_isLoadedPresummonDazzle = false;
    }

    private void StartStateMachineIfReady()
    {
        // Both second-phase loaders must be done, whether their assets loaded or failed.
        if (m_isLoadedWitch && m_isLoadedPresummonDazzle)
        {
            StartStateMachine();
        }
    }

    private void StartStateMachine()
    {
        // Hides the preload bar whenever both loaders are done, even if a machine already exists.
        preloadBar.gameObject.SetActive(false);

        // make sure we don't have state machine running
        if (cauldronFSM != null)
            return;

        // start cauldron state machine
        cauldronFSM = new StateMachine();
        // WarmupState gets this controller and the shared context, through which states reach
        // loaders, transforms and helpers.
        IState startingState = new WarmupState(this, context);
        cauldronFSM.Start(startingState);
        m_isStateMachineStarted = true;
    }

    #endregion

    #region Public Updates
    void Update()
    {
        // Checked each frame because the two loaders can finish in either order and neither
        // progress handler starts the machine itself.
        if(!m_isStateMachineStarted)
        {
            StartStateMachineIfReady();
        }

        if (cauldronFSM != null)
        {
            // Advance is driven only from Update, so the machine steps once per frame while this
            // component is active.
            cauldronFSM.Advance();
        }
    }

    public void HandleUpdateCauldronData(Cauldron cauldron)
    {
        Debug.Log("HandleUpdateCauldronData: " + cauldron.CauldronType);
        // Only the shared CurrentCauldron flag is checked; the cauldron argument is used just for
        // logging. A pending cooldown request is marked as answered.
        if (GlobalServiceLocator.CauldronService.CurrentCauldron.DataUpdatedByCooldownExpFlag == CauldronConstants.COOLDOWN_REQ_SENT)
        {
            GlobalServiceLocator.CauldronService.CurrentCauldron.DataUpdatedByCooldownExpFlag = CauldronConstants.COOLDOWN_RESPONSE_RECEIVED;
        }
    }
    #endregion

    #region Xml Loader

    private void HandleCauldronDataInitialized(Cauldron cauldron)
    {
        GlobalServiceLocator.CauldronService.OnCauldronStatus -= HandleCauldronDataInitialized;
        GlobalServiceLocator.CauldronService.OnCauldronStatus += HandleUpdateCauldronData;

        // enable preloader
        preloadBar.gameObject.SetActive(true);
        // Shows an empty bar (0 of 1) until the background loader reports real counts.
        preloadBar.SetProgress(0, 1, false);

        // load background
        m_xmlAssetLoaderBackground = base.gameObject.AddComponent<XmlAssetLoader>();
        // The background is laid out against this controller's RectTransform and its assets are
        // placed under innerPanel.
        m_xmlAssetLoaderBackground.referenceTransform = base.GetComponent<RectTransform>();
        m_xmlAssetLoaderBackground.targetTransform = innerPanel.GetComponent<RectTransform>();
        m_xmlAssetLoaderBackground.OnLoad = new XmlAssetLoader.AssetEvent();
        m_xmlAssetLoaderBackground.OnFail = new XmlAssetLoader.AssetEvent();
        m_xmlAssetLoaderBackground.OnActivate = new XmlAssetLoader.AssetEvent();
        m_xmlAssetLoaderBackground.OnLoad.AddListener(HandleOnLoad);
        m_xmlAssetLoaderBackground.OnFail.AddListener(HandleOnFail);
        m_xmlAssetLoaderBackground.OnActivate.AddListener(HandleXmlAssetActivation);

        // find the correct xml tile
        context.Tiles = GlobalServiceLocator.CauldronService.CauldronXml;
        // If several definitions carry the Id Background, the last one in the list is used.
        CauldronXml.CauldronTile tile = context.Tiles.CauldronTileDefinition.FindLast(a => a.Id == "Background").CauldronTile;
        m_xmlAssetLoaderBackground.Load(tile);
    }
   
    private XmlAssetLoader InitializeLoader(GameObject obj, CauldronXml.CauldronTile tile, HandleProgressDelegate onLoad, HandleProgressDelegate onFail) {

        // create new loader for this object
        XmlAssetLoader loader = context.Background.gameObject.AddComponent<XmlAssetLoader>();
        loader.referenceTransform = context.Background;
        // Parents obj under Background and applies the tile's position and scale before anything
        // loads.
        RectTransform r = ScaleAndPositionInParent(obj, tile);
        loader.targetTransform = r;
        loader.OnLoad = new XmlAssetLoader.AssetEvent();
        loader.OnFail = new XmlAssetLoader.AssetEvent();
        loader.OnActivate = new XmlAssetLoader.AssetEvent();
        // Load and fail events both go to the supplied handlers, and the callers pass the same
        // method for both.
        loader.OnLoad.AddListener(delegate (XmlAssetLoader.XmlAssetEventData e) { onLoad(e); });
        loader.OnFail.AddListener(delegate (XmlAssetLoader.XmlAssetEventData e) { onFail(e); });
        loader.OnActivate.AddListener(HandleXmlAssetActivation);

        // return completed loader
        return loader;
    }

    private void HandleOnLoad(XmlAssetLoader.XmlAssetEventData loadEventData)
    {
        HandleAssetProgress();
    }
    
    private void HandleOnFail(XmlAssetLoader.XmlAssetEventData loadEventData)
    {
        HandleAssetProgress();
    }

    private void HandleAssetProgress()
    {
        // The bar shows LoadedCount of TotalCount, while completion also counts failures: with 5
        // assets, 3 loaded and 2 failed, the bar reads 3/5 yet the phase finishes.
        Debug.LogFormat("Loaded {0} of {1} assets ({2} Failed)",
                        m_xmlAssetLoaderBackground.LoadedCount,
                        m_xmlAssetLoaderBackground.TotalCount, 
                        m_xmlAssetLoaderBackground.FailedCount);
        
        // update preload bar
        preloadBar.SetProgress(m_xmlAssetLoaderBackground.LoadedCount, m_xmlAssetLoaderBackground.TotalCount, true);

        // if all assets are ready, show all assets and start game
        if (m_xmlAssetLoaderBackground.LoadedCount + m_xmlAssetLoaderBackground.FailedCount == m_xmlAssetLoaderBackground.TotalCount) 
        {
            // remove listeners
            m_xmlAssetLoaderBackground.OnLoad.RemoveListener(HandleOnLoad);
            m_xmlAssetLoaderBackground.OnFail.RemoveListener(HandleOnFail);

            // show all background assets
            m_xmlAssetLoaderBackground.ShowAllAssets();

            // scale and position all elements in background
            m_xmlAssetLoaderBackground.ScaleAndPositionElements(1f);

            // get background transform
            context.Background = innerPanel.transform.Find("Background").GetComponent<RectTransform>();

            // find tiles for witch and presummon dazzle
            CauldronXml.CauldronTile tileWitch = context.Tiles.CauldronTileDefinition.FindAll(a => a.Id == "Witch").FindLast(a => a.Filter == "CauldronEmptyIdle").CauldronTile;
            // The witch tile is the last one with Id Witch and Filter CauldronEmptyIdle; the
            // dazzle tile is the last one with Id PreSummonDazzle.
            CauldronXml.CauldronTile tilePresummonDazzle = context.Tiles.CauldronTileDefinition.FindLast(a => a.Id == "PreSummonDazzle").CauldronTile;

            // initialize witch and presummon dazzle
            context.Witch = new GameObject("Witch");
            // Each object gets a RectTransform before InitializeLoader, because
            // ScaleAndPositionInParent reads it.
            context.Witch.AddComponent<RectTransform>();
            context.PresummonDazzle = new GameObject("PresummonDazzle");
            context.PresummonDazzle.AddComponent<RectTransform>();

            m_handleProgressWitch = HandleAssetProgressWitch;
            m_handleProgressPresummonDazzle = HandleAssetProgressPresummonDazzle;
            // Both loaders are created before either Load call, so UpdatePreloaderBar can read
            // both even if one reports progress first.
            m_xmlAssetLoaderWitch = InitializeLoader(context.Witch, tileWitch, m_handleProgressWitch, m_handleProgressWitch);
            m_xmlAssetLoaderPresummonDazzle = InitializeLoader(context.PresummonDazzle, tilePresummonDazzle, m_handleProgressPresummonDazzle, m_handleProgressPresummonDazzle);

            // update total asset count
            m_totalAssetCount += tileWitch.Assets.Count;
            // The total covers only witch and dazzle assets and is set before loading starts,
            // since the progress handlers compare against it; 4 witch and 2 dazzle assets give 6.
            m_totalAssetCount += tilePresummonDazzle.Assets.Count;

            // set preload bar progress
            preloadBar.SetProgress(0, m_totalAssetCount, false);

            // load xml tiles
            m_xmlAssetLoaderWitch.Load(tileWitch);
            m_xmlAssetLoaderPresummonDazzle.Load(tilePresummonDazzle);
        }
    }

    private void HandleOnLoadWitch(XmlAssetLoader.XmlAssetEventData loadEventData)
    {
        // Forwards to the witch progress handler; load and fail are treated alike.
        HandleAssetProgressWitch(loadEventData);
    }

    private void HandleOnFailWitch(XmlAssetLoader.XmlAssetEventData loadEventData)
    {
        HandleAssetProgressWitch(loadEventData);
    }
    
    private void HandleOnLoadPresummonDazzle(XmlAssetLoader.XmlAssetEventData loadEventData)
    {
        // Forwards to the dazzle progress handler; load and fail are treated alike.
        HandleAssetProgressPresummonDazzle(loadEventData);
    }

    private void HandleOnFailPresummonDazzle(XmlAssetLoader.XmlAssetEventData loadEventData)
    {
        HandleAssetProgressPresummonDazzle(loadEventData);
    }

    #endregion

    #region Progress Handlers

    private void HandleAssetProgressWitch(XmlAssetLoader.XmlAssetEventData e)
    {
        PrintDebugMessage("CauldronViewController.Witch", m_xmlAssetLoaderWitch);

        // update preload bar
        UpdatePreloaderBar();

        // if all assets are loaded, start game
        if (m_xmlAssetLoaderWitch.LoadedCount + m_xmlAssetLoaderWitch.FailedCount == m_xmlAssetLoaderWitch.TotalCount)
        {
            // update flag
            m_isLoadedWitch = true;

            // remove listeners
            m_xmlAssetLoaderWitch.OnLoad.RemoveListener(HandleOnLoadWitch);
            m_xmlAssetLoaderWitch.OnFail.RemoveListener(HandleOnFailWitch);

            // Publishes the finished loader to the context, where the states can reach it.
            context.XmlAssetLoaderWitch = m_xmlAssetLoaderWitch;
            // The assets are shown within the loader, then the Witch object itself is deactivated,
            // so the witch stays hidden until something turns it back on.
            m_xmlAssetLoaderWitch.ShowAllAssets();
            
            // assets are ready, hide witch sprite
            m_xmlAssetLoaderWitch.targetTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike the witch handler, this neither shows the dazzle assets nor hides the object once
    /// loading ends.
    /// </summary>
    public void HandleAssetProgressPresummonDazzle(XmlAssetLoader.XmlAssetEventData e)
    {
        PrintDebugMessage("CauldronViewController.PreSummonDazzle", m_xmlAssetLoaderPresummonDazzle);
        
        // update preload bar
        UpdatePreloaderBar();

        // if all assets are loaded, start game
        if (m_xmlAssetLoaderPresummonDazzle.LoadedCount + m_xmlAssetLoaderPresummonDazzle.FailedCount == m_xmlAssetLoaderPresummonDazzle.TotalCount)
        {
            // update flag
            m_isLoadedPresummonDazzle = true;

            // remove listeners
            m_xmlAssetLoaderPresummonDazzle.OnLoad.RemoveListener(HandleAssetProgressPresummonDazzle);
            m_xmlAssetLoaderPresummonDazzle.OnFail.RemoveListener(HandleAssetProgressPresummonDazzle);

            // After this, the context holds both loaders, at the same point where
            // StartStateMachineIfReady can succeed.
            context.XmlAssetLoaderPresummonDazzle = m_xmlAssetLoaderPresummonDazzle;
        }
    }

    private int GetLoadProgress()
    {
        // Counts finished assets, loaded or failed, across the witch and dazzle loaders; this is
        // the same sum UpdatePreloaderBar computes.
        return m_xmlAssetLoaderWitch.FailedCount + m_xmlAssetLoaderWitch.LoadedCount + m_xmlAssetLoaderPresummonDazzle.FailedCount + m_xmlAssetLoaderPresummonDazzle.LoadedCount;
    }

    public void HandleXmlAssetActivation(XmlAssetLoader.XmlAssetEventData eventData)
    {
        // The action string comes from the asset event the loader fired.
        string evt = eventData.assetEvent.action;
        Debug.LogFormat("Cauldron : Handle event '{0}'", evt);

        switch (evt) {
            // Only Help is acted on; any other action is logged and ignored.
            case "Help":
                onHelpClick();
                break;
            default:
                break;
        }
    }

    #endregion

    #region  Rendering Helper Methods

    /// <summary>
    /// Virtual so subclasses can change or silence per-loader progress logging.
    /// </summary>
    virtual protected void PrintDebugMessage(string loaderName, XmlAssetLoader loader)
    {
        Debug.LogFormat("{0} Loaded {1} of {2} assets ({3} Failed)",
                    loaderName, loader.LoadedCount, loader.TotalCount, loader.FailedCount);
    }

    public RectTransform ScaleAndPositionInParent(GameObject go, CauldronXml.CauldronTile tile)
    {
        // position it as a child of the background 
        Transform parentTransform = go.transform;
        // Position is set only when both X and Y are present; the strings are parsed with the
        // invariant culture so a decimal point works under any locale.
        if (tile.X != null && tile.Y != null)
        {
            parentTransform.position = new Vector3(float.Parse(tile.X, CultureInfo.InvariantCulture), float.Parse(tile.Y, CultureInfo.InvariantCulture));
        }
        // worldPositionStays is false, so for a new, unparented object the position just set
        // becomes its local position under Background.
        parentTransform.SetParent(context.Background, false);

        // scale it relative to background
        RectTransform transform = go.GetComponent<RectTransform>();
        // A missing scale counts as 1. Dividing by Background's scale cancels it, so the tile
        // scale holds relative to Background's parent: ScaleX 1 with Background at 0.5 gives
        // localScale 2.
        float scaleX = tile.ScaleX != null ? float.Parse(tile.ScaleX, CultureInfo.InvariantCulture) : 1.0f;
        float scaleY = tile.ScaleY != null ? float.Parse(tile.ScaleY, CultureInfo.InvariantCulture) : 1.0f;
        // After scaling, pivot and anchors move to the top-left corner, and the local position is
        // multiplied by localScale with Y negated, so Y grows downward: X 100, Y 50 at localScale
        // 2 become (200, -100).
        transform.localScale = new Vector3(scaleX / context.Background.localScale.x, scaleY / context.Background.localScale.y);

        // adjust anchors
        transform.pivot = transform.anchorMax = transform.anchorMin = new Vector2(0.0f, 1.0f);

        // adjust transform
        transform.localPosition = new Vector3(transform.localPosition.x * transform.localScale.x, transform.localPosition.y * transform.localScale.y * -1.0f);

        // return the loaded transform
        return transform;
    }

    public void AddPanelToBackground(GameObject go)
    {
        // position it as a child of the background 
        Transform parentTransform = go.transform;
        // Unlike ScaleAndPositionInParent, this keeps the object's local values with no scaling or
        // anchor changes.
        parentTransform.SetParent(context.Background, false);
    }

    #endregion

    #region Innkeeper Conversations

    public int GetLastCurrencyAward(CurrencyType currencyType)
    {
        // Sums Quantity over the current cauldron's currency awards whose Id matches the requested
        // currency, and gives 0 when none match; awards of 50 and 25 give 75.
        int totalAward = 0;
        foreach (ProductItem award in GlobalServiceLocator.CauldronService.CurrentCauldron.Awards)
        {
            if (award.Type == (int)ProductType.PRODUCT_TYPE_CURRENCY && award.Id == (int)currencyType)
            {
                totalAward += award.Quantity;
            }
        }
        return totalAward;
    }

    public string GetAwardTitleName()
    {

        // The key is the prefix joined directly to CauldronType's string form, then looked up with
        // l10n.
        string awardString = "GUI_CAULDRON_TITLE" + GlobalServiceLocator.CauldronService.CurrentCauldron.CauldronType.ToString();
        Debug.Log("Award Title Requested: " + awardString);
        return l10n(awardString);
    }

    public string GetAwardTypeName(ProductItem award)
    {
        string awardString = "GUI_PRODUCT_TYPE_NAME_" + award.Type.ToString();
        Debug.Log("Award Type Requested: " + awardString);
        return l10n(awardString);
    }

    public string GetProductName(ProductItem award)
    {
        // Type 3 and Id 12 give the key ITEM_3_12.
        string awardString = String.Format("ITEM_{0}_{1}",award.Type.ToString(),award.Id.ToString());
        Debug.Log("Award Product Name Requested: " + awardString);
        return l10n(awardString);
    }

    public string GetCauldronName()
    {
        // Builds the key from CauldronType and returns the l10n result for it.
        string cauldronClassName = l10n(String.Format("GUI_BREW_NAME_{0}", GlobalServiceLocator.CauldronService.CurrentCauldron.CauldronType));
        return cauldronClassName;
    }

    /// <summary>
    /// Starts as an empty lambda so it can be invoked without a null check while nothing is
    /// subscribed.
    /// </summary>
    public Action<CurrencyType, int> OnCurrencyChanged = new Action<CurrencyType, int>((a, b) => { });

    public void UpdateCurrencyTotal(CurrencyType currencyType)
    {
        UserInformation info = GlobalServiceLocator.UserService.UserInfo;
        // The user's stored total for this currency, converted to float and rounded back by
        // Convert.ToInt32 below.
        float currencyTotal = (float)info.CurrencyTotal[currencyType];
        int lastCurrencyAward = GetLastCurrencyAward(currencyType);
        // The event fires only when the current cauldron awarded some of this currency, and it
        // carries the full user total, not the award.
        if(lastCurrencyAward > 0)
        {
            OnCurrencyChanged(currencyType, Convert.ToInt32(currencyTotal));
        }
    }

    #endregion

    #region Helper Method

    private void UpdatePreloaderBar()
    {
        // get load progress
        int progress = m_xmlAssetLoaderWitch.LoadedCount + m_xmlAssetLoaderWitch.FailedCount + m_xmlAssetLoaderPresummonDazzle.LoadedCount + m_xmlAssetLoaderPresummonDazzle.FailedCount;

        // hide preload if done
        if (progress == m_totalAssetCount)
        {
            // Reaching the total hides the bar instead of drawing it full; the state machine
            // starts on a later Update once both flags are set.
            preloadBar.gameObject.SetActive(false);
            return;
        }

        // update preload bar
        preloadBar.SetProgress(progress, m_totalAssetCount, true);
    }

    /// <summary>
    /// Also reached through the Help asset action in HandleXmlAssetActivation.
    /// </summary>
    public void onHelpClick()
    {
        popupsController.ShowCauldronHelpPopup();
    }

    public void NavigateToShop()
    {
        // Navigation to the shop is handed to the home scene controller.
        homeSceneController.ShowView(HomeSceneController.View.Shop);
    }

    #endregion
}
