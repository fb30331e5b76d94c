/*
 * Runs the daily free potion claim as one state of the cauldron state machine. The constructor
 * creates four panels and starts four tiled asset loads, and each load's progress handler updates
 * the preload bar and sets its own loaded flag. Advance waits for all four flags, pops the balloon
 * in once, and then starts the claim coroutine when cauldron progress reaches the current day. The
 * claim hands control through LWF frame handlers: balloon pop-out, witch summoning, potion
 * pouring, and then, on days other than the last, the spinning coin and merit point label. The
 * final step sets m_isReadyToMoveToNextState, after which Advance builds the next state and waits
 * for it to load, and Exit detaches the handlers and destroys the loaders and panels.
 */
using System;
using UnityEngine;
using LWF;
using TMPro;

// This state represents all the assets, logic and animations associated
// with a cauldron when the player's daily free potion is ready to be claimed.
//
// Description: The balloon pops in once all assets are loaded. When the potion
// is claimed, the witch summons, the potion is poured into the cauldron and,
// unless it is the last day, a spinning coin and merit point award label are shown.
//
// Exit Conditions: Once the animations are done, the state moves to the
// ComeBackNonSpecializedState, CollectState or ComeBackSpecializedState,
// depending on the cauldron's type and progress.

public class DailyFreePotionState : BaseCauldronState
{
    // Variables used for displaying progress.
    private PreloadBar preloadBar;
    
    // Panels to act as parents for multiple tiled asset games objects.
    private GameObject m_dailyFreePotionBalloonPanel;
    private GameObject m_potionPouringPanel;
    private GameObject m_dailySpinningCoinPanel;
    private GameObject m_mpAwardPanel;

    // Callbacks that are executed when a new asset is loaded.
    private HandleProgressDelegate m_handleProgressDelegateDailyFreePotionBalloon;
    /// <summary>
    /// Kept in fields so the same delegate instances are passed to InitializeLoader as both of its
    /// handler arguments.
    /// </summary>
    private HandleProgressDelegate m_handleProgressDelegatePotionPouring;
    private HandleProgressDelegate m_handleProgressDelegateSpinningCoin;
    private HandleProgressDelegate m_handleProgressDelegateMPAward;

    // Various asset loaders.
    private XmlAssetLoader m_xmlAssetLoaderDailyFreePotionBalloon;
    /// <summary>
    /// Each loader fills the panel it was created with, and UpdatePreloaderBar reads its
    /// LoadedCount and FailedCount on every progress event.
    /// </summary>
    private XmlAssetLoader m_xmlAssetLoaderPotionPouring;
    private XmlAssetLoader m_xmlAssetLoaderSpinningCoin;
    private XmlAssetLoader m_xmlAssetLoaderMPAward;

    /// <summary>
    /// Taken from their loaders only when those loads complete, so they stay null until then; the
    /// attach and detach methods check for that.
    /// </summary>
    private SalemLWF m_potionPouringLwf;
    private SalemLWF m_spinningCoinLwf;

    /// <summary>
    /// Built from ROOT and the LWF's name when the load completes, and only logged in this state.
    /// </summary>
    private string m_potionPouringInstanceName = string.Empty;
    private string m_spinningCoinInstanceName = string.Empty;

    /// <summary>
    /// Each is set by one progress handler when its loader completes, and IsLoaded requires all
    /// four.
    /// </summary>
    private bool m_isLoadedDailyFreePotionBalloon;
    private bool m_isLoadedPotionPouring;
    private bool m_isLoadedSpinningCoin;
    private bool m_isLoadedMPAward;

    /// <summary>
    /// Set on the first Advance after everything has loaded, so the balloon pop-in coroutine starts
    /// only once.
    /// </summary>
    private bool m_isAllLoadsProcessed;
    /// <summary>
    /// Stops later Advance calls from starting the claim coroutine again once progress has passed
    /// the day.
    /// </summary>
    private bool m_isFreePotionClaimed;
    /// <summary>
    /// Raised at the end of PlayClaimAnimations and cleared by the witch handler when it starts
    /// summoning, so summoning starts once per claim.
    /// </summary>
    private bool m_isReadyForSummoning;

	public DailyFreePotionState(
        CauldronViewController controller,
        CauldronStateContext context
    ) : base(controller, context)
	{
        Debug.LogFormat(
            "Constructing DailyFreePotionState: " +
            "Day ({0})  " +
            "Cauldron ({1}): ",
            m_day, 
            m_controller.GetCauldronName()    
        );

        // Loading starts in the constructor rather than in Enter, so IsLoaded can become true
        // before the state is entered; WarmupState waits on that before switching here.
        InitializeTilesAndPanels();
        PreloadCauldronSounds();
	}

	public override void Enter()
	{
		Debug.Log("Entered DailyFreePotionState");
        base.Enter();
        PlayWitchIdleAnimation();
        
        // A cauldron with no progress is forced to type 1, and Advance later reads this type to
        // choose ComeBackNonSpecializedState.
        if (m_cauldron.Progress == 0 &&
            m_cauldron.CauldronType != CauldronXml.CauldronType.Classic)
        {
            m_cauldron.CauldronType = CauldronXml.CauldronType.Classic; 
        }
    }

    public override IState Advance(double time)
    {  
        if (!IsLoaded())
        {
            return null;
        }

        // The next state is built once and cached. Its constructor starts its own loads, so
        // Advance keeps returning null until that state reports IsLoaded.
        if (m_isReadyToMoveToNextState)
        {
            if (m_nextState == null)
            {
                // Type is checked before progress, so a type 1 cauldron goes to
                // ComeBackNonSpecializedState even at its target. Example: type 2 with Progress 7
                // of 7 goes to CollectState, and Progress 4 of 7 goes to ComeBackSpecializedState.
                if (m_cauldron.CauldronType == CauldronXml.CauldronType.Classic)
                {
                    m_nextState = new ComeBackNonSpecializedState(
                        m_controller, m_context, false);
                    
                }
                else if (m_cauldron.Progress == m_cauldron.ProgressTarget)
                {
                    m_nextState = new CollectState(
                        m_controller, m_context, false);
                    
                }
                else
                {
                    m_nextState = new ComeBackSpecializedState(
                        m_controller, m_context, false);
                    
                }
            }
            
            if (m_nextState.IsLoaded())
            {
                return m_nextState;
            }
        }
        else if (!m_isAllLoadsProcessed)
        {   
            // Because the branches are an else-if chain, the pop-in takes one Advance call of its
            // own, and the claim check can run no earlier than the next call.
            m_isAllLoadsProcessed = true;
        
            // Only an existing cauldron bubbles here; a new one starts bubbling from witch frame
            // 190.
            if (!m_isNewCauldron)
            {
                PlayCauldronBubblingSound();
            }

            // The panel name passed here matches the GameObject name given in
            // InitializeTilesAndPanels.
            m_controller.StartCoroutine(
                PopInPanel(
                    m_xmlAssetLoaderDailyFreePotionBalloon, 
                    "DailyFreePotionBalloonPanel",
                    0.2f,
                    float.NaN,
                    string.Empty)
            );
        }
        else if((m_cauldron.Progress + 1 > m_day &&
                 !m_isFreePotionClaimed))
        {
            Debug.Log("Daily free potion has been claimed.");

            // Progress + 1 > m_day means Progress is at least m_day. For example, with m_day 3 the
            // claim starts once Progress reaches 3.
            m_isFreePotionClaimed = true;
            m_controller.StartCoroutine(PlayClaimAnimations());
        }
        
        return null;
    }

    public override void Exit()
    {
	    Debug.Log("Exiting DailyFreePotionState");
      
        // Handlers are detached first because the witch LWF belongs to the shared context and
        // outlives this state; while attached, it would keep calling into this object.
        DetachMovieFrameHandlers();

        RemoveLoaders(new XmlAssetLoader[] 
        {
            m_xmlAssetLoaderDailyFreePotionBalloon,
            m_xmlAssetLoaderPotionPouring,
            m_xmlAssetLoaderSpinningCoin,
            m_xmlAssetLoaderMPAward
        });

        // Panels are destroyed after their loaders are removed, matching the order in which they
        // were set up.
        DestroyObjects(new GameObject[] 
        { 
            m_dailyFreePotionBalloonPanel, 
            m_potionPouringPanel,
            m_dailySpinningCoinPanel,
            m_mpAwardPanel
        });
    }

    private void InitializeTilesAndPanels()
    {
        // Each panel gets a RectTransform so it can sit in a UI hierarchy as a parent for tiled
        // assets.
        m_dailyFreePotionBalloonPanel = new GameObject(
            "DailyFreePotionBalloonPanel");
        m_dailyFreePotionBalloonPanel.AddComponent<RectTransform>();

        m_potionPouringPanel = new GameObject("PotionPouringPanel");
        m_potionPouringPanel.AddComponent<RectTransform>();

        m_dailySpinningCoinPanel = new GameObject(
            "DailySpinningCoinPanel");
        m_dailySpinningCoinPanel.AddComponent<RectTransform>();

        m_mpAwardPanel = new GameObject("MPAwardPanel");
        m_mpAwardPanel.AddComponent<RectTransform>();        

        // Balloon and pouring tiles are chosen by day: on m_day 2 the keys are "DailyFreePotion2"
        // and "2". The coin and label tiles use the same keys every day.
        CauldronXml.CauldronTile tileDailyFreePotionBalloon = 
            GetTile(
                "Balloon", 
                "DailyFreePotion" + m_day.ToString());

        CauldronXml.CauldronTile tilePotionPouring = GetTile(
            "Pouring", m_day.ToString());

        CauldronXml.CauldronTile tileDailySpinningCoin = GetTile(
            "MeritPointReward", 
            string.Empty);

        CauldronXml.CauldronTile tileMPAward = GetTile(
            "MPAwardLabel", 
            string.Empty);

        InitializeLoaders(
            tileDailyFreePotionBalloon,
            tilePotionPouring,
            tileDailySpinningCoin,
            tileMPAward
        );

        // An award display clone left in the shared context is destroyed here, during
        // construction.
        if (m_context.AwardDisplayControllerClone != null)
        {
            Debug.Log("Found existing award from previous Cauldron. " +
                      "Destroying now.");
            DestroyObjects(
                new GameObject[] 
                { 
                    m_context.AwardDisplayControllerClone.gameObject
                });
        }
    }

    /// <summary>
    /// The witch handler is attached only once the claim begins, so witch frames before that
    /// trigger nothing in this state.
    /// </summary>
    private void AttachWitchFrameHandler()
    {
        Debug.Log("Attaching Witch Movie Frame Handler");
        
        if (m_context.WitchLwf != null)
        {
            m_context.WitchLwf.OnMovieFrame += OnWitchMovieFrame;
        }
    }

    private void AttachPotionPouringHandler()
    {
        Debug.Log("Attaching Potion Pouring Movie Frame Handler");
                    
        if (m_potionPouringLwf != null)
        {
            m_potionPouringLwf.OnMovieFrame += OnPotionPouringMovieFrame;
        }
    }

    private void AttachSpinningCoinHandler()
    {
        Debug.Log("Attaching Spinning Coin Movie Frame Handler");
                    
        if (m_spinningCoinLwf != null)
        {
            m_spinningCoinLwf.OnMovieFrame += OnSpinningCoinMovieFrame;
        }
    }

    /// <summary>
    /// Each detach checks for null, so Exit can run before loading finishes, when the pouring and
    /// coin LWFs are still null.
    /// </summary>
    private void DetachMovieFrameHandlers()
    {
        DetachWitchMovieFrameHandler();
        DetachPotionPouringMovieFrameHandler();
        DetachSpinningCoinMovieFrameHandler();
    }

    private void DetachWitchMovieFrameHandler()
    {
        Debug.Log("Removing Witch Movie Frame Handler");

        if (m_context.WitchLwf != null)
        {
            m_context.WitchLwf.OnMovieFrame -= OnWitchMovieFrame;
        }
    }

    private void DetachPotionPouringMovieFrameHandler()
    {
        Debug.Log("Removing Potion Pouring Movie Frame Handler");

        if (m_potionPouringLwf != null)
        {
            m_potionPouringLwf.OnMovieFrame -= OnPotionPouringMovieFrame;
        }
    }

    private void DetachSpinningCoinMovieFrameHandler()
    {
        Debug.Log("Removing Spinning Coin Movie Frame Handler");

        if (m_spinningCoinLwf != null)
        {
            m_spinningCoinLwf.OnMovieFrame -= OnSpinningCoinMovieFrame;
        }
    }

    public System.Collections.IEnumerator PlayClaimAnimations()
    {
        // Waits until the balloon has fully popped out, with the purchase sound, before starting
        // the dazzle and the witch handler.
        yield return m_controller.StartCoroutine(
            PopOutPanel(
                m_xmlAssetLoaderDailyFreePotionBalloon, 
                "DailyFreePotionBalloonPanel",
                0.3f,
                float.NaN,
                "Sound/Home/PurchaseSound"));

        PlayDazzleAnimation();
        AttachWitchFrameHandler();
        // This flag lets the witch handler start summoning at its trigger frame: frame 80 for a
        // new cauldron, 308 otherwise.
        m_isReadyForSummoning = true;
    }

    private void OnWitchMovieFrame(Movie movieClip)
    {
        // A new cauldron waits for witch frame 80 to play the first-day summon, snaps and pours at
        // 110, adds the filling sound at 112, loops fire from 115 until 190, then bubbles. Only
        // the summoning start checks the ready flag; the other frame tests fire whenever the clip
        // passes that frame while the handler is attached.
        if (m_isNewCauldron)
        {
            if (m_isReadyForSummoning && movieClip.currentFrame == 80)
            {    
                m_isReadyForSummoning = false;
                
                Debug.Log("Witch is ready for summoning");
                
                PlayWitchSummoningFirstDayAnimation();
            }

            if (movieClip.currentFrame == 110)
            {
                Debug.Log("Playing fingersnap sound");
                m_controller.PlaySound("Sound/Cauldron/FingerSnap");

		        StopDazzleAnimation();
                PlayPotionPouringAnimation();
            }

            if (movieClip.currentFrame == 112)
            {
                Debug.Log("Playing cauldron filling sound");
                m_controller.PlaySound("Sound/Cauldron/PotionPouring");
            }

            if (movieClip.currentFrame == 115)
            {
                Debug.Log("Playing cauldron fire cracking sound");
                m_controller.PlayMusic(
                    "Sound/Cauldron/Fire",
                    loop: true, 
                    channel: AudioController.AudioChannel.Effect);
            }

            if (movieClip.currentFrame == 190)
            {
                m_controller.StopMusic("Sound/Cauldron/Fire");
                PlayCauldronBubblingSound();
            }
        
            if (movieClip.currentFrame == 308)
            {
                // Frame 308 is also the end frame given to the first-day summon, and the handler
                // is removed here. Pouring continues under its own handler.
                DetachWitchMovieFrameHandler();
            }
        }
        else
        {
            // An existing cauldron waits for frame 308, summons while stirring, and snaps and
            // starts pouring at 338.
            if (m_isReadyForSummoning && movieClip.currentFrame == 308)
            {    
                m_isReadyForSummoning = false;
                Debug.Log("Witch is ready for summoning");
                PlayWitchSummoningWhileStirringAnimation();
            }
            
            if (movieClip.currentFrame == 338)
            {
                Debug.Log("Playing fingersnap sound");
                m_controller.PlaySound("Sound/Cauldron/FingerSnap");

		        StopDazzleAnimation();
                PlayPotionPouringAnimation();
            }

            if (movieClip.currentFrame == 390)
            {
                // Only this branch returns the witch to idle when it detaches.
                DetachWitchMovieFrameHandler();
                PlayWitchIdleAnimation();
            }
        }
    }

    private void OnPotionPouringMovieFrame(Movie movieClip)
    {
        // Called on every pouring frame, before the frame checks below.
        PlayPotionSoundsWhenReady(movieClip);

        if (movieClip.currentFrame == 88)
        {
            if (!m_isLastDay)
            {
                Debug.Log("Playing merit point award sound");
                m_controller.PlaySound("Sound/Cauldron/MeritPointAward");
            }
        }
        else if (movieClip.currentFrame == movieClip.totalFrames - 1)
        {
            Debug.Log("End of the Potion Pouring movie clip.");
            DetachPotionPouringMovieFrameHandler();
            
            // On the last day no coin or label is shown, so the state is marked ready here.
            // Otherwise the flag is set later, by PopOutMPAward.
            if (!m_isLastDay)
            {
                PlaySpinningCoinAnimation();
            }
            else
            {
                m_isReadyToMoveToNextState = true;
            }
        }
    }

    private void OnSpinningCoinMovieFrame(Movie movieClip)
    {
        // Frame 70 starts the label, and frame 88 plays the ding and refreshes the displayed merit
        // point total. The last frame only detaches; moving on is left to the label coroutine.
        if (movieClip.currentFrame == 70)
        {
            PlayMPAwardAnimation();
        }
        else if (movieClip.currentFrame == 88)
        {
            Debug.Log("Playing ding sound");

            m_controller.PlaySound("Sound/Cauldron/Ding");
            m_controller.UpdateCurrencyTotal(CurrencyType.MeritPoints);
        }
        else if (movieClip.currentFrame == movieClip.totalFrames - 1)
        {
            Debug.Log("End of the Spinning Coin movie clip.");
            DetachSpinningCoinMovieFrameHandler();
        }
    }

    private void PlayMPAwardAnimation()
    {
        // Retrieve the daily award.
        int mpAward = m_controller.GetLastCurrencyAward(CurrencyType.MeritPoints);

        // Construct a label from the award.
        string mpAwardLabel = "+" + mpAward.ToString() + " " + m_controller.l10n("GUI_MP");

        // Check if any merit point multiplier is applied.
        float mpMultiplier = GlobalServiceLocator.UserService.
                             UserInfo.CurrencyMultiplier[CurrencyType.MeritPoints];

        // Example: an award of 50 with multiplier 2.0 gives "+50 ", then the GUI_MP text, then "
        // (x 2)". A multiplier of 1.0 or less adds nothing, and Convert.ToUInt32 rounds the float
        // to a whole number.
        if (mpMultiplier > 1.0f)
        {
            string mpMult = Convert.ToUInt32(mpMultiplier).ToString();
            mpAwardLabel += " (x " + mpMult + ")";
        }

        Debug.LogFormat(
                  "Displaying daily MP award label: {0}",
                  mpAwardLabel);

        // Replace placeholder text with in-game data.
        m_mpAwardPanel.SetActive(true);
        // Activating the panel before the lookup lets GetComponentInChildren find the label in the
        // now active hierarchy.
        TextMeshProUGUI basicText = m_mpAwardPanel.GetComponentInChildren<TextMeshProUGUI>();
        // The pop-in and pop-out coroutine starts only when the panel has a TextMeshProUGUI child.
        // On days other than the last, only that coroutine sets m_isReadyToMoveToNextState.
        if (basicText != null)
        {
            basicText.SetText(mpAwardLabel);
            m_controller.StartCoroutine(PopInAndOutMPAward());
        }
    }

    private void PlayWitchSummoningFirstDayAnimation()
    {
        Debug.Log("Playing witch summoning first day animation");

        // The end frame 308 is the frame at which OnWitchMovieFrame detaches in the new-cauldron
        // branch.
        PlayWitchAnimation(
            startFrame: 81,
            endFrame: 308,
            loopFrame: 209,
            looping: true);
    }

    private void PlayPotionPouringAnimation()
    {
        Debug.Log("Playing potion pouring animation");
        
        // The pouring panel was hidden when its load completed, and it is shown again here just
        // before the clip plays from frame 0.
        m_xmlAssetLoaderPotionPouring.targetTransform.gameObject.SetActive(true);

        PlayClip(
            m_potionPouringLwf, 
            0, /*startingFrame*/
            -1, /*loopFrame*/
            0, /*parameter*/
            false); /*recursive*/

        // The handler is attached after PlayClip, and it removes itself at the clip's last frame.
        AttachPotionPouringHandler();
    }

    private void PlaySpinningCoinAnimation()
    {
        Debug.Log("Playing spinning coin animation");

        // Like pouring, the coin panel was hidden at load completion and is shown only here.
        m_xmlAssetLoaderSpinningCoin.targetTransform.gameObject.SetActive(true);

        PlayClip(
            m_spinningCoinLwf, 
            0, /*startingFrame*/
            -1, /*loopFrame*/
            0, /*parameter*/
            false); /*recursive*/

        AttachSpinningCoinHandler();
    }

    private void PreloadCauldronSounds()
    {
        string[] filepaths = new string[]
        {
            "Sound/Cauldron/FingerSnap",
            "Sound/Cauldron/PotionAppear",
            "Sound/Cauldron/PotionOpen",
            "Sound/Cauldron/PotionPouring",
            "Sound/Cauldron/PotionClose",
            "Sound/Cauldron/MeritPointAward",
            "Sound/Cauldron/Ding",
            "Sound/Home/PurchaseSound"
        };

        // Runs from the constructor, so these sounds are preloaded while the tiles load and before
        // any frame handler plays them.
        m_controller.PreloadSounds(filepaths);
    }

    public System.Collections.IEnumerator PopInAndOutMPAward()
    {
        // Each step is awaited through m_controller, so the pop-out starts only after the pop-in
        // coroutine ends.
        yield return m_controller.StartCoroutine(PopInMPAward());
        yield return m_controller.StartCoroutine(PopOutMPAward());
    }

    public System.Collections.IEnumerator PopInMPAward()
    {
        Debug.Log("Popping in MP Award");

        yield return m_controller.StartCoroutine(
            PopInPanel(
                m_xmlAssetLoaderMPAward, 
                "MPAwardPanel",
                0.3f,
                1.5f,
                string.Empty)
        );
    }

    public System.Collections.IEnumerator PopOutMPAward()
    {
        Debug.Log("Popping out MP Award");

        yield return m_controller.StartCoroutine(
            PopOutPanel(
                m_xmlAssetLoaderMPAward, 
                "MPAwardPanel",
                0.2f,
                float.NaN,
                string.Empty)
        );

        // The flag is set last, so Advance moves on only after the label has fully popped out.
        m_isReadyToMoveToNextState = true;
    }

    public override bool IsLoaded()
    {
        // The handlers that set these flags run on both load and fail events, since each handler
        // is registered for both.
        return m_isLoadedDailyFreePotionBalloon && 
                m_isLoadedPotionPouring &&
                m_isLoadedSpinningCoin &&
                m_isLoadedMPAward;
    }

    // Initialize the asset loaders and register handlers for each one.
    private void InitializeLoaders(CauldronXml.CauldronTile cauldronTileDailyFreePotionBalloon, 
                                   CauldronXml.CauldronTile cauldronTilePotionPouring,  
                                   CauldronXml.CauldronTile cauldronTileDailySpinningCoin,
                                   CauldronXml.CauldronTile cauldronTileMPAward)
    {
        // Each delegate is later passed twice and removed from both OnLoad and OnFail, so one
        // method handles success and failure alike.
        m_handleProgressDelegateDailyFreePotionBalloon = 
            new HandleProgressDelegate(
                HandleAssetProgressDailyFreePotionBalloon);
        
        m_handleProgressDelegatePotionPouring = 
            new HandleProgressDelegate(
                HandleAssetProgressPotionPouring);

        m_handleProgressDelegateSpinningCoin = 
            new HandleProgressDelegate(
                HandleAssetProgressSpinningCoin);

        m_handleProgressDelegateMPAward = 
            new HandleProgressDelegate(
                HandleAssetProgressMPAward);
        
        // All four loaders are assigned before any Load call because UpdatePreloaderBar reads
        // every loader's counts on each event.
        m_xmlAssetLoaderDailyFreePotionBalloon = 
            InitializeLoader(
                m_dailyFreePotionBalloonPanel, 
                cauldronTileDailyFreePotionBalloon, 
                m_handleProgressDelegateDailyFreePotionBalloon, 
                m_handleProgressDelegateDailyFreePotionBalloon);

        m_xmlAssetLoaderPotionPouring = 
            InitializeLoader(
                m_potionPouringPanel, 
                cauldronTilePotionPouring, 
                m_handleProgressDelegatePotionPouring, 
                m_handleProgressDelegatePotionPouring);

        m_xmlAssetLoaderSpinningCoin = 
            InitializeLoader(
                m_dailySpinningCoinPanel, 
                cauldronTileDailySpinningCoin, 
                m_handleProgressDelegateSpinningCoin, 
                m_handleProgressDelegateSpinningCoin);

        m_xmlAssetLoaderMPAward = 
            InitializeLoader(
                m_mpAwardPanel, 
                cauldronTileMPAward, 
                m_handleProgressDelegateMPAward, 
                m_handleProgressDelegateMPAward);

        // The total is summed before loading starts, so the bar has its full denominator from the
        // first event. For example, tiles of 3, 2, 4 and 1 assets give 10.
        m_totalAssetCount += cauldronTileDailyFreePotionBalloon.Assets.Count;
        m_totalAssetCount += cauldronTilePotionPouring.Assets.Count;
        m_totalAssetCount += cauldronTileDailySpinningCoin.Assets.Count;
        m_totalAssetCount += cauldronTileMPAward.Assets.Count;

        preloadBar = m_controller.preloadBar;
        preloadBar.gameObject.SetActive(true);
        preloadBar.SetProgress(0, m_totalAssetCount, false);

        m_xmlAssetLoaderDailyFreePotionBalloon.Load(cauldronTileDailyFreePotionBalloon);
        m_xmlAssetLoaderPotionPouring.Load(cauldronTilePotionPouring);
        m_xmlAssetLoaderSpinningCoin.Load(cauldronTileDailySpinningCoin);
        m_xmlAssetLoaderMPAward.Load(cauldronTileMPAward);
    }

    // XML Tiled Asset Loaders.
    private void HandleAssetProgressDailyFreePotionBalloon(XmlAssetLoader.XmlAssetEventData e) 
    {
        PrintDebugMessage("DailyFreePotionState.DailyFreePotionBalloon", m_xmlAssetLoaderDailyFreePotionBalloon);
        UpdatePreloaderBar();

        // Every event updates the bar, but the flag, listener removal and follow-up work run only
        // once, when the loader completes.
        if (IsLoaderComplete(m_xmlAssetLoaderDailyFreePotionBalloon))
        {
            m_isLoadedDailyFreePotionBalloon = true;

            m_xmlAssetLoaderDailyFreePotionBalloon.OnLoad.RemoveListener(
                HandleAssetProgressDailyFreePotionBalloon);

            m_xmlAssetLoaderDailyFreePotionBalloon.OnFail.RemoveListener(
                HandleAssetProgressDailyFreePotionBalloon);

            // The balloon text's {NUM_DAYS} and {BREW_TYPE} tokens are filled from the cauldron's
            // remaining daily potions and its name.
            m_xmlAssetLoaderDailyFreePotionBalloon.UpdateTextToken(
                "{NUM_DAYS}", 
                m_cauldron.DailyPotionsRemaining.ToString(),
                false);

            m_xmlAssetLoaderDailyFreePotionBalloon.UpdateTextToken(
                "{BREW_TYPE}", 
                m_controller.GetCauldronName(),
                false);
        }
    }

    // XML Tiled Asset Loaders.
    private void HandleAssetProgressPotionPouring(XmlAssetLoader.XmlAssetEventData e) 
    {
        PrintDebugMessage("DailyFreePotionState.PotionPouring", m_xmlAssetLoaderPotionPouring);
        UpdatePreloaderBar();

        if (IsLoaderComplete(m_xmlAssetLoaderPotionPouring))
        {
            m_isLoadedPotionPouring = true;

            m_xmlAssetLoaderPotionPouring.OnLoad.RemoveListener(
                HandleAssetProgressPotionPouring);
            m_xmlAssetLoaderPotionPouring.OnFail.RemoveListener(
                HandleAssetProgressPotionPouring);
             // The LWF is kept for PlayClip and the frame handlers. The assets are shown, but the
             // panel stays hidden until PlayPotionPouringAnimation enables it.
             m_potionPouringLwf = GetMovieClipFromLoader(
                 m_xmlAssetLoaderPotionPouring);
             m_potionPouringInstanceName = string.Format(
                 "{0}{1}",
                 ROOT,
                 m_potionPouringLwf.lwf.name);
             Debug.LogFormat(
                 "Potion Pouring instance name: {0}",
                 m_potionPouringInstanceName);

             m_xmlAssetLoaderPotionPouring.ShowAllAssets();
             m_xmlAssetLoaderPotionPouring.targetTransform.gameObject.SetActive(false);
        }
    }

    // XML Tiled Asset Loaders.
    private void HandleAssetProgressSpinningCoin(XmlAssetLoader.XmlAssetEventData e) 
    {
        PrintDebugMessage("DailyFreePotionState.DailySpinningCoin", m_xmlAssetLoaderSpinningCoin);
        UpdatePreloaderBar();

        if (IsLoaderComplete(m_xmlAssetLoaderSpinningCoin))
        {
            m_isLoadedSpinningCoin = true;

            m_xmlAssetLoaderSpinningCoin.OnLoad.RemoveListener(
                HandleAssetProgressSpinningCoin);
            m_xmlAssetLoaderSpinningCoin.OnFail.RemoveListener(
                HandleAssetProgressSpinningCoin);
            
            // Same pattern as pouring: the LWF is kept for PlaySpinningCoinAnimation, and the
            // panel is hidden until then.
            m_spinningCoinLwf = GetMovieClipFromLoader(
                m_xmlAssetLoaderSpinningCoin);

            m_spinningCoinInstanceName = string.Format(
                "{0}{1}",
                ROOT,
                m_spinningCoinLwf.lwf.name);
            
            Debug.LogFormat(
                "Spinning Coin instance name: {0}",
                m_spinningCoinInstanceName);

            m_xmlAssetLoaderSpinningCoin.ShowAllAssets();
            m_xmlAssetLoaderSpinningCoin.targetTransform.gameObject.SetActive(false);
        }
    }

    // XML Tiled Asset Loaders.
    private void HandleAssetProgressMPAward(XmlAssetLoader.XmlAssetEventData e) 
    {
        PrintDebugMessage("DailyFreePotionState.MPAwardLabel", m_xmlAssetLoaderMPAward);
        UpdatePreloaderBar();

        if (IsLoaderComplete(m_xmlAssetLoaderMPAward))
        {
            m_isLoadedMPAward = true;

            m_xmlAssetLoaderMPAward.OnLoad.RemoveListener(
                HandleAssetProgressMPAward);
            m_xmlAssetLoaderMPAward.OnFail.RemoveListener(
                HandleAssetProgressMPAward);
            
            // The label panel stays hidden until PlayMPAwardAnimation activates it.
            m_xmlAssetLoaderMPAward.ShowAllAssets();
            m_xmlAssetLoaderMPAward.targetTransform.gameObject.SetActive(false);
        }
    }

    private void UpdatePreloaderBar()
    {
        int tempLoadedAssetCount = 
            m_xmlAssetLoaderDailyFreePotionBalloon.LoadedCount +
            m_xmlAssetLoaderDailyFreePotionBalloon.FailedCount +
            m_xmlAssetLoaderPotionPouring.LoadedCount +
            m_xmlAssetLoaderPotionPouring.FailedCount +
            m_xmlAssetLoaderSpinningCoin.LoadedCount +
            m_xmlAssetLoaderSpinningCoin.FailedCount +
            m_xmlAssetLoaderMPAward.LoadedCount +
            m_xmlAssetLoaderMPAward.FailedCount;

        // Failures count as processed, so the bar hides once every asset has either loaded or
        // failed; for example, 9 loaded and 1 failed out of 10 hides it.
        if (tempLoadedAssetCount == m_totalAssetCount)
        {
            // When all assets are processed, we can remove the preloader bar.
            preloadBar.gameObject.SetActive(false);
            return;
        }

        preloadBar.SetProgress(tempLoadedAssetCount,
                               m_totalAssetCount,
                               true);
    }
}
