/*
 * Runs the cauldron screen while the brew is still unspecialized. Once the balloon assets load,
 * Advance pops in a specialization balloon. When the cauldron's PurchaseConfirmationProductId is
 * set, it loads and shows a confirmation balloon for that product. A "Cancel" id resets the
 * purchase fields and swaps back to the specialization balloon. A non-Classic CauldronType counts
 * as a finished purchase and starts the dazzle, witch and pouring sequence. Witch frame events
 * chain summoning, the finger snap and pouring, and the last pouring frame lets Advance choose and
 * hand over to the next state. Flags shared by Advance, the coroutines and the load callbacks keep
 * each step from starting twice.
 */
using UnityEngine;

using LWF;
using System;
using System.Collections;

public class ComeBackNonSpecializedState : BaseCauldronState
{
    /// <summary>
    /// Panels are created by InitializeTilesAndPanels, LoadAndShowPurchaseConfirmationBalloon and
    /// LoadPotionAnimation, and are destroyed together in Exit.
    /// </summary>
    private GameObject m_potionSpecializationBalloonPanel;
    private GameObject m_potionPurchaseConfirmationPanel;
    private GameObject m_potionPouringPanel;

    /// <summary>
    /// Each delegate is passed twice to InitializeLoader, so a single handler answers both kinds of
    /// loader event and checks completion itself.
    /// </summary>
    private HandleProgressDelegate m_handleProgressDelegatePotionSpecializationBalloon;
    private HandleProgressDelegate m_handleProgressDelegatePurchaseConfirmationBalloon;
    private HandleProgressDelegate m_handleProgressDelegatePotionPouring;

    private XmlAssetLoader m_xmlAssetLoaderPotionSpecializationBalloon;
    private XmlAssetLoader m_xmlAssetLoaderPurchaseConfirmationBalloon;
    private XmlAssetLoader m_xmlAssetLoaderPotionPouring;

    /// <summary>
    /// Stays null until the pouring assets finish loading, which is why detaching checks for null.
    /// </summary>
    private SalemLWF m_potionPouringLwf;

    /// <summary>
    /// True from construction until the first pop-in. PopOutSpecializationBalloon clears it too, so
    /// afterwards only the cancel path shows the balloon again.
    /// </summary>
    private bool m_isReadyToDisplaySpecializationBalloon;
    /// <summary>
    /// True from the start of a pop-in until a pop-out finishes. Advance will not hand over to the
    /// next state while it is set.
    /// </summary>
    private bool m_isPotionSpecializationBalloonDisplayed;
    /// <summary>
    /// Set before the confirmation assets load, so repeated Advance calls during the async load
    /// don't start a second load.
    /// </summary>
    private bool m_isPurchaseConfirmationBalloonDisplayed;
    /// <summary>
    /// Latches once the purchase is detected, so the purchase animations start only once and the
    /// confirmation branch stays closed afterwards.
    /// </summary>
    private bool m_isSpecializationPotionPurchased;
    /// <summary>
    /// Set by the pouring load handler and cleared once at witch frame 308, so summoning starts at
    /// most once.
    /// </summary>
    private bool m_isReadyForSummoning;

    /// <summary>
    /// When true, Enter starts the witch idle animation and bubbling sound itself.
    /// </summary>
    bool m_isInitializingNew;

    public ComeBackNonSpecializedState(CauldronViewController controller, CauldronStateContext context, bool isInitializingNew = false)
        : base(controller, context)
    {
        Debug.Log(
            string.Format(
                "Constructing ComeBackNonSpecializedState: Day ({0})  Cauldron ({1}): ",
                m_day,
                m_controller.GetCauldronName()
            )
        );

        m_isInitializingNew = isInitializingNew;

        // Starts the balloon load immediately. Its completion handler is what sets m_isLoaded for
        // this state.
        InitializeTilesAndPanels();

        m_isReadyToDisplaySpecializationBalloon = true;
    }

    public override void Enter()
    {
        Debug.Log("Entered ComeBackNonSpecializedState");

        base.Enter();

        if(m_isInitializingNew)
        {
            PlayWitchIdleAnimation();
            PlayCauldronBubblingSound();
        }
    }

    /// <summary>
    /// Branches are tested in priority order and at most one runs per call. Example: the player
    /// picks product "P", and the confirmation loads; the id becomes "Cancel", and the balloons
    /// swap back; the CauldronType later becomes non-Classic, and the purchase animations start.
    /// </summary>
    public override IState Advance(double time)
    {
        if(!IsLoaded())
        {
            return null;
        }

        if (m_isReadyToMoveToNextState)
        {
            Debug.Log("ComeBackNonSpecializedState.Advance ReadyToMoveToNextState");

            // The next state is built only once. A complete cauldron goes to AwardState, Progress
            // equal to ProgressTarget goes to CollectState, and anything else goes to
            // ComeBackSpecializedState.
            if(m_nextState == null)
            {
                if (m_cauldron.IsComplete)
                {
                    m_nextState = new AwardState(m_controller, m_context);
                }
                else if (m_cauldron.Progress == m_cauldron.ProgressTarget)
                {
                    m_nextState = new CollectState(m_controller, m_context, false);
                }
                else
                {
                    m_nextState = new ComeBackSpecializedState(m_controller, m_context, false);
                }

                // The pop-out coroutine clears the displayed flag only when it ends, so the check
                // below holds the transition until the balloon is gone.
                if(m_isPotionSpecializationBalloonDisplayed) {
                    m_controller.StartCoroutine(PopOutSpecializationBalloon());
                }
            }

            // Also waits for the next state's own assets, returning null meanwhile.
            if(m_nextState.IsLoaded() && !m_isPotionSpecializationBalloonDisplayed)
            {
                return m_nextState;
            }
        }
        else if (m_cauldron.IsComplete)
        {
            Debug.Log("ComeBackNonSpecializedState.Advance CauldronIsComplete");

            m_isReadyToMoveToNextState = true;
        }
        else if (m_isReadyToDisplaySpecializationBalloon && !m_isPotionSpecializationBalloonDisplayed)
        {
            Debug.Log("ComeBackNonSpecializedState.Advance PopInSpecializationBalloon");

            m_controller.StartCoroutine(PopInSpecializationBalloon());
        }
        else if ( !m_isPurchaseConfirmationBalloonDisplayed && m_cauldron.PurchaseConfirmationProductId.Length > 0 &&
                  m_cauldron.PurchaseConfirmationProductId != "Cancel" && !m_isSpecializationPotionPurchased)
        {
            Debug.Log("ComeBackNonSpecializedState.Advance ReadyToLoadAndShowPurchaseConfirmationBalloon");

            m_isPurchaseConfirmationBalloonDisplayed = true;

            LoadAndShowPurchaseConfirmationBalloon();
        }
        else if (m_isPurchaseConfirmationBalloonDisplayed && m_cauldron.PurchaseConfirmationProductId.Length > 0 &&
                 m_cauldron.PurchaseConfirmationProductId == "Cancel")
        {
            Debug.Log("ComeBackNonSpecializedState.Advance CancelledPotionPurchase");

            Debug.Log("Cancelled potion purchase");

            ResetPurchaseValues();

            m_controller.StartCoroutine(PlayCancelTransitionAnimation());
        }
        else if (m_cauldron.CauldronType != CauldronXml.CauldronType.Classic && !m_isSpecializationPotionPurchased)
        {
            Debug.Log("ComeBackNonSpecializedState.Advance DetectedPotionPurchase");

            m_isSpecializationPotionPurchased = true;

            if (m_isNewCauldron)
            {
                m_isNewCauldron = false;
            }

            m_controller.StartCoroutine(PlaySpecializationPotionPurchasedAnimations());
        }
        else if (m_cauldron.Progress != m_cauldron.ProgressTarget)
        {
            return AdvanceToStateOnCooldownExpResponseReceived();
        }
        return null;
    }

    public override void Exit()
    {
        Debug.Log("Exiting ComeBackNonSpecializedState");
             
        // Handlers are detached before the loaders and panels they belong to are removed.
        DetachMovieFrameHandlers();

        RemoveLoaders(new XmlAssetLoader[] {
            m_xmlAssetLoaderPotionPouring,
            m_xmlAssetLoaderPotionSpecializationBalloon,
            m_xmlAssetLoaderPurchaseConfirmationBalloon
        });

        DestroyObjects(new GameObject[] {
            m_potionSpecializationBalloonPanel,
            m_potionPurchaseConfirmationPanel,
            m_potionPouringPanel
        });
    }

    private void InitializeTilesAndPanels()
    {
        // Setup specialization balloon
        m_potionSpecializationBalloonPanel = new GameObject("PotionSpecializationBalloonPanel");
        m_potionSpecializationBalloonPanel.AddComponent<RectTransform>();

        CauldronXml.CauldronTile tileSpecializationBrewBalloon;

        // Which balloon is shown depends on m_isReadyToCollect: the last-day text or the
        // come-back-tomorrow text.
        if (m_isReadyToCollect == true)
        {
            tileSpecializationBrewBalloon = GetTile("Balloon", "LastDayNonSpecializedBrew");
        }
        else
        {
            tileSpecializationBrewBalloon = GetTile("Balloon", "ComeBackTomorrowNonSpecialized");
        }

        InitializeSpecializationBalloonLoader(tileSpecializationBrewBalloon);
    }

    private void AttachWitchFrameHandler()
    {
        Debug.Log("Attaching Witch Movie Frame Handler");
        // Attached only when the purchase animations start. It is removed at frame 390 or in Exit.
        m_context.WitchLwf.OnMovieFrame += OnWitchMovieFrame;
    }

    private void AttachPotionPouringHandler()
    {
        Debug.Log("Attaching Potion Pouring Movie Frame Handler");
        m_potionPouringLwf.OnMovieFrame += OnPotionPouringMovieFrame;
    }

    private void DetachMovieFrameHandlers()
    {
        DetachWitchMovieFrameHandler();
        DetachPotionPouringMovieFrameHandler();
    }

    private void DetachWitchMovieFrameHandler()
    {
        Debug.Log("Removing Witch Movie Frame Handler");
        // While the view is being left the witch is inactive and not found; it is destroyed with the view.
        if (m_context.WitchLwf != null)
        {
            m_context.WitchLwf.OnMovieFrame -= OnWitchMovieFrame;
        }
    }

    private void DetachPotionPouringMovieFrameHandler()
    {
        Debug.Log("Removing Potion Pouring Movie Frame Handler");
        // The pouring clip may never have loaded when Exit runs, so the handler is only removed if
        // the clip exists.
        if (m_potionPouringLwf != null)
        {
            m_potionPouringLwf.OnMovieFrame -= OnPotionPouringMovieFrame;
        }
    }

    /// <summary>
    /// Started by the confirmation load handler. The specialization balloon leaves first, with a
    /// 0.2 delay at the end, before the confirmation pops in.
    /// </summary>
    public IEnumerator PlayTransitionFromSpecializationToConfirmationAnimation()
    {
        Debug.LogFormat("Cauldron - player has selected potion {0} - showing purchase confirmation", m_cauldron.PurchaseConfirmationProductId);
        
        yield return m_controller.StartCoroutine(PopOutSpecializationBalloon(0.2f));

        yield return m_controller.StartCoroutine(PopInPurchaseConfirmationBalloon());
    }

    /// <summary>
    /// Pops the confirmation out, destroys its panel, then pops the specialization balloon back in.
    /// That pop-in sets the displayed flag, so Advance does not start a second one.
    /// </summary>
    public IEnumerator PlayCancelTransitionAnimation()
    {
        Debug.LogFormat("Cauldron - player has cancelled purchase confirmation: {0}", m_cauldron.PurchaseConfirmationProductId);

        yield return m_controller.StartCoroutine(PopOutPurchaseConfirmationBalloon(0.2f));

        DestroyPurchaseConfirmationBalloon();

        yield return m_controller.StartCoroutine(PopInSpecializationBalloon());
    }

    /// <summary>
    /// Waits for the confirmation to leave, then starts the dazzle and the async pouring load.
    /// Because summoning needs m_isReadyForSummoning, the witch handler acts on frame 308 only
    /// after that load completes.
    /// </summary>
    public IEnumerator PlaySpecializationPotionPurchasedAnimations()
    {
        Debug.Log("Cauldron has been specialized.");

        yield return m_controller.StartCoroutine(PopOutPurchaseConfirmationBalloon());

        PlayDazzleAnimation();
        LoadPotionAnimation();
        AttachWitchFrameHandler();
    }

    /// <summary>
    /// Frame 308 starts summoning once, after the pouring clip is ready. Frame 338 plays the snap,
    /// stops the dazzle and starts pouring. Frame 390 detaches this handler and returns the witch
    /// to idle.
    /// </summary>
    private void OnWitchMovieFrame(Movie movieClip)
    {
        if (m_isReadyForSummoning && movieClip.currentFrame == 308)
        {
            m_isReadyForSummoning = false;
            Debug.Log("Witch is ready for summoning");

            PlayWitchSummoningWhileStirringAnimation();
        }
        else if (movieClip.currentFrame == 338)
        {
            Debug.Log("Playing fingersnap sound");
            m_controller.PlaySound("Sound/Cauldron/FingerSnap");
            StopDazzleAnimation();

            PlayPotionPouringAnimation();
        }
        else if (movieClip.currentFrame == 390)
        {
            DetachWitchMovieFrameHandler();
            PlayWitchIdleAnimation();
        }
    }

    private void PlayPotionPouringAnimation()
    {
        Debug.Log("Playing potion pouring animation");
        // The panel targeted by the loader is activated before its assets are shown and the clip
        // is played.
        m_xmlAssetLoaderPotionPouring.targetTransform.gameObject.SetActive(true);

        m_xmlAssetLoaderPotionPouring.ShowAllAssets();
        PlayClip(m_potionPouringLwf);

        AttachPotionPouringHandler();
    }

    /// <summary>
    /// Sounds are checked on every frame before the end test.
    /// </summary>
    private void OnPotionPouringMovieFrame(Movie movieClip)
    {
        PlayPotionSoundsWhenReady(movieClip);

        // The last frame index is totalFrames - 1; a 60-frame clip ends on frame 59. Setting the
        // ready flag lets Advance choose the next state.
        if (movieClip.currentFrame == movieClip.totalFrames - 1)
        {
            Debug.Log("End of the Potion Pouring movie clip.");
            DetachPotionPouringMovieFrameHandler();

            m_isReadyToMoveToNextState = true;
        }
    }

    /// <summary>
    /// Emptying the product id closes the cancel branch in Advance and lets a new selection open a
    /// confirmation again.
    /// </summary>
    private void ResetPurchaseValues()
    {
        m_isPurchaseConfirmationBalloonDisplayed = false;

        m_cauldron.PurchaseConfirmationProductId = string.Empty;
        m_cauldron.PurchaseConfirmationPotionId = string.Empty;
        m_cauldron.PurchaseConfirmationBucketId = string.Empty;
    }

    public IEnumerator PopInSpecializationBalloon()
    {
        m_isPotionSpecializationBalloonDisplayed = true;
        m_isReadyToDisplaySpecializationBalloon = false;

        yield return m_controller.StartCoroutine(PopInPanel(m_xmlAssetLoaderPotionSpecializationBalloon, "PotionSpecializationBalloonPanel"));
    }

    public IEnumerator PopOutSpecializationBalloon(float delayTimeAtEnd = 0.0f)
    {
        // The displayed flag below is cleared only after the pop-out finishes, which keeps Advance
        // waiting until then.
        m_isReadyToDisplaySpecializationBalloon = false;

        yield return m_controller.StartCoroutine(PopOutPanel(m_xmlAssetLoaderPotionSpecializationBalloon, "PotionSpecializationBalloonPanel", 0.3f, delayTimeAtEnd));

        m_isPotionSpecializationBalloonDisplayed = false;
    }

    public IEnumerator PopInPurchaseConfirmationBalloon()
    {
        m_isPurchaseConfirmationBalloonDisplayed = true;
        yield return m_controller.StartCoroutine(PopInPanel(m_xmlAssetLoaderPurchaseConfirmationBalloon, "PurchaseConfirmationBalloonPanel"));
    }

    public IEnumerator PopOutPurchaseConfirmationBalloon(float delayTimeAtEnd = float.NaN)
    {
        yield return m_controller.StartCoroutine(PopOutPanel(m_xmlAssetLoaderPurchaseConfirmationBalloon, "PurchaseConfirmationBalloonPanel", 0.3f, delayTimeAtEnd));

        m_isPurchaseConfirmationBalloonDisplayed = false;
    }

    /// <summary>
    /// Only the panel is destroyed here. Its loader stays in place for Exit to remove.
    /// </summary>
    private void DestroyPurchaseConfirmationBalloon()
    {
        Debug.Log("Destroying Purchase Confirmation Balloon");
        UnityEngine.Object.Destroy(m_potionPurchaseConfirmationPanel);
        m_isPurchaseConfirmationBalloonDisplayed = false;
    }

    private void InitializeSpecializationBalloonLoader(CauldronXml.CauldronTile tile)
    {
        m_handleProgressDelegatePotionSpecializationBalloon = new HandleProgressDelegate(HandleAssetProgressPotionSpecializationBalloon);
        m_xmlAssetLoaderPotionSpecializationBalloon = InitializeLoader(
            m_potionSpecializationBalloonPanel,
            tile,
            m_handleProgressDelegatePotionSpecializationBalloon,
            m_handleProgressDelegatePotionSpecializationBalloon
            );

        // Only this loader counts toward m_totalAssetCount and sets m_isLoaded.
        m_totalAssetCount += tile.Assets.Count;
        m_xmlAssetLoaderPotionSpecializationBalloon.Load(tile);
    }

    private void LoadAndShowPurchaseConfirmationBalloon()
    {
        // Each product id has its own confirmation tile.
        CauldronXml.CauldronTile TilePotionPurchaseConfirmationBalloon = GetTile("PurchaseConfirmation", m_cauldron.PurchaseConfirmationProductId);

        m_potionPurchaseConfirmationPanel = new GameObject("PurchaseConfirmationBalloonPanel");
        m_potionPurchaseConfirmationPanel.AddComponent<RectTransform>();

        m_handleProgressDelegatePurchaseConfirmationBalloon = new HandleProgressDelegate(HandleAssetProgressPurchaseConfirmationBalloon);
        m_xmlAssetLoaderPurchaseConfirmationBalloon = InitializeLoader(
            m_potionPurchaseConfirmationPanel,
            TilePotionPurchaseConfirmationBalloon,
            m_handleProgressDelegatePurchaseConfirmationBalloon,
            m_handleProgressDelegatePurchaseConfirmationBalloon
            );

        m_xmlAssetLoaderPurchaseConfirmationBalloon.Load(TilePotionPurchaseConfirmationBalloon);
    }

    private void LoadPotionAnimation()
    {
        // The pouring tile is keyed by the type's name, so a type named X loads the "PaidPouring"
        // tile "X".
        string potionType = m_cauldron.CauldronType.ToString();

        CauldronXml.CauldronTile tilePotion = GetTile("PaidPouring", potionType);

        m_potionPouringPanel = new GameObject("PotionPouringPanel");
        m_potionPouringPanel.AddComponent<RectTransform>();
        m_handleProgressDelegatePotionPouring = new HandleProgressDelegate(HandleAssetProgressPotionPouring);
        m_xmlAssetLoaderPotionPouring = InitializeLoader(
            m_potionPouringPanel,
            tilePotion,
            m_handleProgressDelegatePotionPouring,
            m_handleProgressDelegatePotionPouring
        );

        m_xmlAssetLoaderPotionPouring.Load(tilePotion);
    }

    private void HandleAssetProgressPotionSpecializationBalloon(XmlAssetLoader.XmlAssetEventData e)
    {
        PrintDebugMessage("ComeBackNonSpecializedState.potionSpecializationBalloon", m_xmlAssetLoaderPotionSpecializationBalloon);

        // On completion the handler unsubscribes from both events, so it runs its completion work
        // once, then fills {BREW_TYPE} with the cauldron name.
        if (IsLoaderComplete(m_xmlAssetLoaderPotionSpecializationBalloon))
        {
            m_isLoaded = true;
            m_xmlAssetLoaderPotionSpecializationBalloon.OnLoad.RemoveListener(HandleAssetProgressPotionSpecializationBalloon);
            m_xmlAssetLoaderPotionSpecializationBalloon.OnFail.RemoveListener(HandleAssetProgressPotionSpecializationBalloon);

            m_xmlAssetLoaderPotionSpecializationBalloon.UpdateTextToken("{BREW_TYPE}", m_controller.GetCauldronName());
        }
    }

    private void HandleAssetProgressPurchaseConfirmationBalloon(XmlAssetLoader.XmlAssetEventData e)
    {
        PrintDebugMessage("ComeBackNonSpecializedState.PortionPurchaseConfirmationBalloon", m_xmlAssetLoaderPurchaseConfirmationBalloon);

        if (IsLoaderComplete(m_xmlAssetLoaderPurchaseConfirmationBalloon))
        {
            m_xmlAssetLoaderPurchaseConfirmationBalloon.OnLoad.RemoveListener(HandleAssetProgressPurchaseConfirmationBalloon);
            m_xmlAssetLoaderPurchaseConfirmationBalloon.OnFail.RemoveListener(HandleAssetProgressPurchaseConfirmationBalloon);

            // {NUM_DAYS} is filled from DailyPotionsRemaining before the balloon is shown.
            m_xmlAssetLoaderPurchaseConfirmationBalloon.UpdateTextToken("{NUM_DAYS}", m_cauldron.DailyPotionsRemaining.ToString());
            m_xmlAssetLoaderPurchaseConfirmationBalloon.UpdateTextToken("{BREW_TYPE}", m_controller.GetCauldronName());

            m_controller.StartCoroutine(PlayTransitionFromSpecializationToConfirmationAnimation());
        }
    }

    private void HandleAssetProgressPotionPouring(XmlAssetLoader.XmlAssetEventData e)
    {
        PrintDebugMessage("ComeBackNonSpecializedState.PotionPouring", m_xmlAssetLoaderPotionPouring);

        if (IsLoaderComplete(m_xmlAssetLoaderPotionPouring))
        {
            m_xmlAssetLoaderPotionPouring.OnLoad.RemoveListener(HandleAssetProgressPotionPouring);
            m_xmlAssetLoaderPotionPouring.OnFail.RemoveListener(HandleAssetProgressPotionPouring);

            // Keeps the clip for playback and frame events. The flag below lets frame 308 start
            // summoning.
            m_potionPouringLwf = GetMovieClipFromLoader(m_xmlAssetLoaderPotionPouring);
            Debug.LogFormat("Potion {0} is loaded and ready to play.", m_potionPouringLwf.name);
            m_isReadyForSummoning = true;
        }
    }
}
