using LWF;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Shop;

/// <summary>
/// State to reveal the award
/// </summary>
public class AwardState : BaseCauldronState {
    private const int OUTER_CONTAINER_SIZE = 450; // Tied to a flash-defined value
    private const int PREVIEW_SIZE = 250; // Tied to a flash-defined value
    private const int TOP_POSITION = 0; // Object is already placed at (0, 0) in the Flash


    private const float IMAGE_DISPLAY_WAIT_TIME = 3.0f;

    private const string TOP_IDLE = "TopIdle";
    private const string TP_IMAGE_PATH = "Cauldron/TP.png";
    private const string MP_IMAGE_PATH = "Cauldron/MP.png";

    #region Variable

    private GameObject m_awardSmokePanel;
    private CauldronAward.PrizeData m_prizeData;
    private List<ProductItem> awards;

    private BaseCauldronState.HandleProgressDelegate m_handleProgressDelegateAwardSmoke;

    private XmlAssetLoader m_xmlAssetLoaderAwardSmoke;

    private string m_awardSmokeInstanceName = string.Empty;

    // value for the new movie clip fanfare and award animation.
    private SalemLWF m_awardSmokeLwf;
    private SalemLWF m_awardPrizeLwf;
    private bool isAnimStarted = false;

    private bool m_isLoadedAwardSmoke = false;
    private bool m_isAllLoadsProcessed = false;
    private bool m_isAwardRemoved = false;
    #endregion

    #region Constructor

    public AwardState(CauldronViewController controller, CauldronStateContext context) :
        base(controller, context) {
        Debug.Log(string.Format("Constructing AwardState: Cauldron ({0}): ",
            m_controller.GetCauldronName()));
        awards = m_cauldron.Awards;
        LoadAward();
        InitializeTilesAndPanels();
        PreloadCauldronSounds();
    }

    #endregion

    #region State Functions

    // Called when we enter this state
    public override void Enter() {
        Debug.Log("Entered AwardState");
        base.Enter();
    }

    // Do the one-time setup of the loaders and the panels they load them into.
    private void InitializeTilesAndPanels() {
        m_awardSmokePanel = new GameObject("AwardSmokePanel");

        m_awardSmokePanel.AddComponent<RectTransform>();

        // Check to see if we're ready to load and animate a new cauldron container
        // and transition away from the ball.
        CauldronXml.CauldronTile cauldronTileAwardSmoke = GetTile("AwardSmoke", string.Empty);
       
        // Initialize each of the loaders and set the load handling delegates.
        InitializeLoaders(cauldronTileAwardSmoke);
    }

    private void PreloadCauldronSounds() {
        string[] cauldron_sounds = {
            "Sound/Cauldron/Award",
            "Sound/Cauldron/CauldronFanfare"

        };

        m_controller.PreloadSounds(cauldron_sounds);
    }

    // Return the next state that we want to advance to.
    public override IState Advance(double time) { 
        // Load the cauldron preview first
        if (!IsLoaded()) {
            return null;
        }

        if (m_isReadyToMoveToNextState) {
            // Advance to the next state or this state depending on whether more award revealing
            // needs to occur.
            if (m_nextState == null) {
                if (awards.Count > 0) {
                    m_controller.StartCoroutine(PopOutAwardPrefab());
                    m_nextState = new AwardState(m_controller, m_context);
                }
                else {
                    m_nextState = new ComeBackAllDoneState(m_controller, m_context);
                }
            }
            
            // Load all the tiles for the next state
            if (m_nextState.IsLoaded() && (m_isAwardRemoved || awards.Count <= 0)) {
                return m_nextState;
            }
        } else {
            if (!m_isAllLoadsProcessed) {
                // If this is the first frame, set the flag to true so that state machine can
                // call this method again to start animation.
                m_isAllLoadsProcessed = true;
            } else if (!isAnimStarted) {
                // If the state has been loaded and is ready, start the animation
                // and set the flag so that it knows when animation has finished.
                isAnimStarted = true;
                PlayAwardSmokeAnimation();
            } else if (awards.Count == 0 && m_isAnimFinished) {
                return new ComeBackAllDoneState(m_controller, m_context);
            }
        }

        return AdvanceToStateOnCooldownExpResponseReceived();
    }

    /// <summary>
    /// Gets the quantity multiplier text.
    /// </summary>
    private string GetQuantityText(CauldronAward.PrizeData prizeData) {
        string quantityText = string.Empty;
        if (m_prizeData.QuantityNum > 1) {
            quantityText = string.Format("x {0}", m_prizeData.QuantityNum); 
        }
        return quantityText;
    }

    // Clean up awards that can be used for next state (new BackSoon) or skipping to.
    public override void Exit() {
        Debug.Log("Exiting AwardState");

        // Clean up any handlers
        DetachMovieFrameHandlers();

        // Clean up our loaders
        RemoveLoaders(
            new XmlAssetLoader[] {
                m_xmlAssetLoaderAwardSmoke
            });

        DestroyObjects(
        new GameObject[]
        {
            m_awardSmokePanel
        });
    }
    #endregion

    #region Frame Event Handlers

    // Attach the Fanfare and Award Smoke movie clip to its frame handler
    private void AttachAwardSmokeFrameHandler() {
        Debug.Log("Attaching Award Smoke Movie Frame Handler");
        if (m_awardSmokeLwf != null) {
            m_awardSmokeLwf.OnMovieFrame += OnAwardSmokeMovieFrame;
        }
    }

    // Attach the Award Prize movieclip to its frame handler
    private void AttachAwardPrizeFrameHandler() {
        Debug.Log("Attaching Award Prize Movie Frame Handler");
        if (m_awardPrizeLwf != null) {
            m_awardPrizeLwf.OnMovieFrame += OnAwardPrizeMovieFrame;
        }
    }

    private void DetachMovieFrameHandlers() {
        DetachAwardPrizeFrameHandler();
        DetachAwardSmokeFrameHandler();
    }
    private void DetachAwardPrizeFrameHandler() {
        Debug.Log("Removing Award Prize Movie Frame Handler");
        if (m_awardPrizeLwf != null) {
            m_awardPrizeLwf.OnMovieFrame -= OnAwardPrizeMovieFrame;
        }
    }

    private void DetachAwardSmokeFrameHandler() {
        Debug.Log("Removing Award Smoke Movie Frame Handler");
        if (m_awardSmokeLwf != null) {
            m_awardSmokeLwf.OnMovieFrame -= OnAwardSmokeMovieFrame;
        }
    }
    /// <summary>
    /// Frame handler which waits for the Award Prize movieclip to finish playing.
    /// It will recognize the end when the current frame reaches totalFrames - 1 in the movieClip.
    /// </summary>
    private void OnAwardPrizeMovieFrame(Movie movieClip) {
        if (movieClip.currentFrame >= movieClip.totalFrames - 1) {
            Debug.Log("End of the Award movie clip.");
            DetachAwardPrizeFrameHandler();
            m_isReadyToMoveToNextState = true; // We're all done here.
        }
    }

    /// <summary>
    /// Commands the Award Smoke Aniamtion to be played, make the asset loader panel active,
    /// and attach the frame handler.
    /// </summary>
    private void PlayAwardSmokeAnimation() {
        Debug.Log("Playing award smoke animation");
        m_xmlAssetLoaderAwardSmoke.targetTransform.gameObject.SetActive(true);
        PlayClip(m_awardSmokeLwf, 0, -1, 0, looping: false);
        AttachAwardSmokeFrameHandler();
    }
    /// <summary>
    /// Commands the Award Prize animation to be played and attach the frame handler.
    /// </summary>
    private void PlayAwardPrizeAnimation() {
        Debug.Log("Playing award prize animation");
        PlayClip(m_awardPrizeLwf, 0, -1, 0, looping: true);
        AttachAwardPrizeFrameHandler();
    }

    /// <summary>
    /// Handler that responds to a certain frame in an animation movie and plays respective sound.
    /// </summary>
    /// <param name="movieClip"></param>
    private void OnAwardSmokeMovieFrame(Movie movieClip) {
        if (movieClip.currentFrame == 70) {
            Debug.Log("Playing cauldron fanfare sound");
            m_controller.PlaySound("Sound/Cauldron/CauldronFanfare");
        } else if (movieClip.currentFrame == 55) {
            Debug.Log("Showing award");
            m_context.AwardDisplayControllerClone.gameObject.SetActive(true); 
            m_context.AwardDisplayControllerClone.ShowPrizeGraphic();
            m_controller.StartCoroutine(PopInAwardPrefab());
            if (m_context.AwardDisplayControllerClone.IsMovieClip) {
                m_awardPrizeLwf = m_context.AwardDisplayControllerClone.LWFContainer.LWF;
                PlayAwardPrizeAnimation();
            }
        } else if (movieClip.currentFrame == 1) {
            Debug.Log("Playing cauldron award sound");
            m_controller.PlaySound("Sound/Cauldron/Award");
        } else if (movieClip.currentFrame == movieClip.totalFrames - 1) {
            // This is workaround to free the screen from award smoke. Even when movieclip is totally finished
            // the smoke still hovers a bit longer, which may be a legitimate factor. Instead of increasing the
            // last frame, we will simply make it invisible.
            Debug.Log("End of the Award Smoke movie clip.");
            DetachAwardSmokeFrameHandler();
            m_xmlAssetLoaderAwardSmoke.targetTransform.gameObject.SetActive(false);
        }
    }

    public IEnumerator PopInAwardPrefab() {
        bool isMovieClip = m_context.AwardDisplayControllerClone.IsMovieClip;
        yield return m_controller.StartCoroutine(PopInPrefab(m_context.AwardDisplayControllerClone.transform,1f, (isMovieClip ? 0 : IMAGE_DISPLAY_WAIT_TIME)));
        if (!isMovieClip) {
            m_isReadyToMoveToNextState = true;
        }
    }

    public IEnumerator PopOutAwardPrefab() {
        yield return m_controller.StartCoroutine(PopOutPrefab(m_context.AwardDisplayControllerClone.transform, 1f, float.NaN));
        m_isAwardRemoved = true;
    }
    #endregion

    #region Loaders

    // Return true if this state and the Next state is loaded yet; advance if we are loaded.
    public override bool IsLoaded() {
        return m_isLoadedAwardSmoke && m_context.AwardDisplayControllerClone.IsLoaded;
    }

    // Set up our loaders.
    private void InitializeLoaders(CauldronXml.CauldronTile cauldronTileAwardSmoke) {
        Debug.Log("Initiliazing Smoke loader...");
        m_handleProgressDelegateAwardSmoke = new HandleProgressDelegate(HandleAssetProgressAwardSmoke);
        m_xmlAssetLoaderAwardSmoke = InitializeLoader(m_awardSmokePanel, cauldronTileAwardSmoke,
            m_handleProgressDelegateAwardSmoke, m_handleProgressDelegateAwardSmoke);
        m_totalAssetCount += cauldronTileAwardSmoke.Assets.Count;
        m_xmlAssetLoaderAwardSmoke.Load (cauldronTileAwardSmoke);
    }

    // Asset load handler.
    private void HandleAssetProgressAwardSmoke(XmlAssetLoader.XmlAssetEventData e) {
        PrintDebugMessage("AwardState.AwardSmoke", m_xmlAssetLoaderAwardSmoke);

        if (IsLoaderComplete(m_xmlAssetLoaderAwardSmoke)) {                    
            m_isLoadedAwardSmoke = true;
            Debug.Log("Award Smoke has completed loading");
            m_xmlAssetLoaderAwardSmoke.OnLoad.RemoveListener(HandleAssetProgressAwardSmoke);
            m_xmlAssetLoaderAwardSmoke.OnFail.RemoveListener(HandleAssetProgressAwardSmoke);
            m_awardSmokeLwf = GetMovieClipFromLoader(m_xmlAssetLoaderAwardSmoke);
            m_awardSmokeInstanceName = string.Format("{0}{1}", ROOT, m_awardSmokeLwf.lwf.name);
            // Get the name of the MovieClip instance after setting the LWF to be played
            Debug.LogFormat("Award Smoke instance name: {0}", m_awardSmokeInstanceName); 
            m_xmlAssetLoaderAwardSmoke.ShowAllAssets();
            m_xmlAssetLoaderAwardSmoke.targetTransform.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Loads the next awards (should be in reverse order of the state machine stack).
    /// </summary>
    private void LoadAward() {
        ProductItem award = awards[awards.Count-1];
        string awardTitleText = m_controller.GetAwardTitleName();
        string awardTypeText = m_controller.GetAwardTypeName(award);
        string awardNameText = m_controller.GetProductName(award);
        string awardQuantityText = award.Quantity.ToString();
        Debug.LogFormat("Awarding {0}: {1}", m_controller.GetAwardTypeName(award) , award.Id);

        m_prizeData = new CauldronAward.PrizeData();
        m_prizeData.Type = award.Type;
        m_prizeData.id = (int)award.Id;
        m_prizeData.TitleLabel = awardTitleText;
        m_prizeData.TypeLabel = awardTypeText;
        m_prizeData.NameLabel = awardNameText;
        m_prizeData.QuantityLabel = awardQuantityText;
        m_prizeData.QuantityNum = award.Quantity;

        switch (m_prizeData.Type) {
            case Blueprint.Background:
                m_prizeData.Image = GlobalServiceLocator.CustomizationService.GetBackgroundData(m_prizeData.id).PreviewFile;
                break;
            case Blueprint.House:
                m_prizeData.Image = GlobalServiceLocator.CustomizationService.GetHouseData(m_prizeData.id).PreviewFile;
                break;
            case Blueprint.LobbyIcon:
                m_prizeData.Image = GlobalServiceLocator.ShopService.GetCommonData(CategoryType.LobbyIcon, m_prizeData.id).Images[0];
                break;
            case Blueprint.Currency:
                if(System.Enum.IsDefined(typeof(CurrencyType), m_prizeData.id)) {
                    CurrencyType type = (CurrencyType)m_prizeData.id;

                    m_prizeData.Image = (type == CurrencyType.TownPoints) ? TP_IMAGE_PATH : MP_IMAGE_PATH;

                    // Update the total only if the currency total needs to be done so.
                    if ((type == CurrencyType.MeritPoints || type == CurrencyType.TownPoints)) {
                        var currentBalance = GlobalServiceLocator.UserService.UserInfo.CurrencyTotal[type];
                        var multiplier = GlobalServiceLocator.UserService.UserInfo.CurrencyMultiplier[type];

                        int quantity = m_prizeData.QuantityNum;
                        string quantityLabel = quantity.ToString();
                        if (multiplier > 1.0f) {
                            quantityLabel += " (x" + multiplier + ")";
                        }
                        m_prizeData.QuantityLabel = quantityLabel;
                        m_controller.UpdateCurrencyTotal(type);
                    }
                }
                break;
            case Blueprint.Pet:
                m_prizeData.LWFPath = GlobalServiceLocator.CustomizationService.GetPetData(m_prizeData.id).PreviewFile;
                break;
            case Blueprint.DeathAnimation:
                m_prizeData.LWFPath = GlobalServiceLocator.CustomizationService.GetDeathAnimationData(m_prizeData.id, GlobalServiceLocator.UserService.Selections.character).PreviewFile;
                break;
            case Blueprint.Scroll:
                m_prizeData.Image = GlobalServiceLocator.CustomizationService.GetScrollData(m_prizeData.id).TileFile;
                m_prizeData.QuantityLabel = GetQuantityText(m_prizeData);
                break;
            case Blueprint.Avatar:
                m_prizeData.LWFPath = GlobalServiceLocator.CustomizationService.GetCharacterData(m_prizeData.id).TileFile;
                break;
            case Blueprint.Taunt:
                var commonData = GlobalServiceLocator.ShopService.GetCommonData(CategoryType.Taunt, m_prizeData.id);
                m_prizeData.LWFPath = commonData.LWFName + "/" + commonData.PreviewLWFAnimation;                 
                m_prizeData.QuantityLabel = GetQuantityText(m_prizeData);
                break;
            default:
                Debug.LogWarning("Unknown or unsupported award type");
                break;
        }

        awards.RemoveAt(awards.Count-1);
        CauldronAwardDisplayController clone = m_controller.CreatePrefab<CauldronAwardDisplayController>(m_controller.awardPanelPrefab, m_context.Background);
        clone.gameObject.SetActive(true);
        clone.SetData(m_prizeData);
        clone.gameObject.SetActive(false);
        m_context.AwardDisplayControllerClone = clone;
    }
    #endregion

}
