/*
 * Drives the home screen. It toggles groups of view objects for each View value, keeps the play
 * button and menu labels in step with party, ranked-queue and cauldron state, and turns service
 * events into popups and dialogs. Start shows the starting view, waits for services, then
 * subscribes handlers that OnDestroy removes. The handlers share the currentPlayState_ and
 * activeView fields: ranked queue events set the play state, and PlayHandler, BackHandler and
 * ShowView branch on both. The cauldron labels follow a timer; when it reaches zero, a
 * self-removing handler requests a fresh status once.
 */
using Facebook.Unity;
using Shop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HomeSceneController : UIController
{    
    /// <summary>
    /// Keys of ViewStates. None is the default value of activeView before the first ShowView, so
    /// that first call hides nothing unless ViewStates has an entry for None.
    /// </summary>
    public enum View
    {
        None,
        Home,
        Customization,
        Cauldron,
        Shop,
        Achievements,
        Statistics,
        GameModeSelect,
        Party,
    }

    /// <summary>
    /// Serializable so each view's object list can be filled in the Unity inspector; ShowView
    /// switches every object in Views together.
    /// </summary>
    [Serializable]
    public class ViewControllerState
    {
        public List<GameObject> Views;
    }

    /// <summary>
    /// The local player's matchmaking stage. The code here moves it between Home and InQueue, and
    /// PlayHandler branches on InQueue.
    /// </summary>
    private enum PlayState
    {
        Uninitialized = -1,
        Home,
        InLobby,
        InQueue,
        InGame,
        PostGame,
    }

    private enum PlayButtonMode
    {
        Standard,
        Ranked
    }

    [Header("Controllers")]
    public FriendsPanelController FriendsPanelController;
    public HomeScenePopupController PopupController;
    public CauldronViewController CauldronController;
    public CurrencyPanelController CurrencyController;
    public GameModeSelectViewController GameModeController;

    [Header("Buttons")]
    public GameObject BackButton;
    public Button FriendsButton;
    public Button NotificationsButton;

    [Header("Rects for Keyboard")]
    public RectTransform FriendsPanel;
    public RectTransform PartyPanel;
    [Header("Popups")]
    public PurchaseResultPopupController purchaseResultPopup;
    public RedeemResultPopupController redeemResultPopup;
    public ReferAFriendPopupController referAFriendPopup;
    public NameChangePopupController nameChangePopup;

    [Header("Views")]
    public View StartingView;
    /// <summary>
    /// ShowView reads this to hide the previous view's objects before overwriting it; the party,
    /// back and currency handlers also branch on it.
    /// </summary>
    private View activeView;
    public List<RectTransform> DynamicPanels;
    public ViewStateDictionary ViewStates;

    [Header("UI Elements")]
    public TextMeshProUGUI PlayButtonLabel;
    public TextTimer RankedQueueTimerLabel;
    public TMProLocalizedTextController DailyBrewLabel;
    public TextTimer CauldronCooldownLabel;

    [Header("Timers")]
    public CauldronActivationTimerController cauldronActivationTimerController;

    [Header("Other")]
    public Animator CauldronMenuIconAnimator;

    /// <summary>
    /// Starts as Uninitialized. It becomes InQueue when a ranked queue starts, and returns to Home
    /// on leaving the queue, on a queue timeout, or when leaving the Party view.
    /// </summary>
    private PlayState currentPlayState_ = PlayState.Uninitialized;
    private AcceptRankedPopupController acceptRankedPopup;
    private RankedBackInQueuePopupController rankedBackInQueuePopupController;
    /// <summary>
    /// One field shared by the leave-queue and quit confirmation dialogs, so opening either closes
    /// any earlier one; an accept-ranked popup also closes it.
    /// </summary>
    private DialogController dialogExit;

    /// <summary>
    /// The last purchase attempt reported by the shop, held until the matching result arrives so
    /// the result popup can show the item and quantity.
    /// </summary>
    private Shop.CommonItemData currentPurchaseAttemptData_;
    private int currentPurchaseAttemptQuantity_;

    /// <summary>
    /// Cleared on the first PlayHandler call that reaches game-mode selection, so
    /// InitializeUserSession runs once per instance of this controller.
    /// </summary>
    private bool firstGameOfSession_ = true;

    /**
     * Show the initial view.
     * Start listening for callbacks.
     */
    IEnumerator Start()
    {
        // Shown before WaitForServiceInitialization holds up the rest of Start.
        ShowView(StartingView);

        // Every subscription below uses GlobalServiceLocator services, so they come after this
        // wait.
        yield return new WaitForServiceInitialization();

        Application.lowMemory += OnLowMemory;

        GlobalServiceLocator.ApplicationService.OnDisconnected += HandleServerOnDisconnected;

        GlobalServiceLocator.FriendService.OnPartyStatusChanged += HandleOnPartyStatusChanged;
        // Called once with false so the play button gets its non-party label before any party
        // event arrives.
        HandleOnPartyStatusChanged(false);

        // Cauldron
        GlobalServiceLocator.CauldronService.OnCauldronStatus += HandleCauldronDataReceived;
        // The reply reaches HandleCauldronDataReceived, which starts the cooldown timer and sets
        // the labels.
        GlobalServiceLocator.CauldronService.RequestCauldronStatus(false);

        // Matching
        GlobalServiceLocator.LobbyService.OnStartRankedQueue += HandleOnStartRankedQueue;
        GlobalServiceLocator.LobbyService.OnAcceptRankedPopup += HandleOnAcceptRankedPopup;
        GlobalServiceLocator.LobbyService.OnRankedTimeoutDuration += HandleOnRankedTimeoutDuration;
        GlobalServiceLocator.LobbyService.OnLeaveRankedQueue += HandleOnLeaveRankedQueue;

        // Store Service
        GlobalServiceLocator.ShopService.OnProductPurchaseAttempt += HandleOnProductPurchaseAttempt;
        GlobalServiceLocator.ShopService.OnProductPurchaseResult += HandleOnProductPurchaseResult;

        // Promo Codes
        GlobalServiceLocator.UserService.OnRedeemSucceeded += HandleServerOnRedeemSucceeded;
        GlobalServiceLocator.UserService.OnRedeemFailed += HandleServerOnRedeemFailed;
        GlobalServiceLocator.UserService.OnReferAFriendPopup += HandleServerOnReferAFriendPopup;
        

        FriendsButton.onClick.AddListener(OnFriendsButtonClick);
        NotificationsButton.onClick.AddListener(OnNotificationsButtonClick);
        GlobalServiceLocator.UserService.OnCurrencyUpdated += HandleOnCurrencyUpdated;
        CauldronController.OnCurrencyChanged += HandleOnCauldronCurrencyChanged;


        // User control
        GlobalServiceLocator.UserService.OnNameChangeRequired += HandleOnNameChangeRequired;
        // The event covers later changes; this check covers a requirement that was already set
        // before the subscription.
        if (GlobalServiceLocator.UserService.IsNameChangeRequired)
        {
            HandleOnNameChangeRequired();
        }
    }

    private void OnDestroy()
    {

        GlobalServiceLocator.UserService.OnNameChangeRequired -= HandleOnNameChangeRequired;

        GlobalServiceLocator.ApplicationService.OnDisconnected -= HandleServerOnDisconnected;

        GlobalServiceLocator.LobbyService.OnStartRankedQueue -= HandleOnStartRankedQueue;
        GlobalServiceLocator.LobbyService.OnAcceptRankedPopup -= HandleOnAcceptRankedPopup;
        GlobalServiceLocator.LobbyService.OnRankedTimeoutDuration -= HandleOnRankedTimeoutDuration;
        GlobalServiceLocator.LobbyService.OnLeaveRankedQueue -= HandleOnLeaveRankedQueue;
        GlobalServiceLocator.FriendService.OnPartyStatusChanged -= HandleOnPartyStatusChanged;

        GlobalServiceLocator.CauldronService.OnCauldronStatus -= HandleCauldronDataReceived;
        // HandleCauldronAfterCooldown may still be subscribed if a cooldown request was sent and
        // its status reply has not come back yet.
        GlobalServiceLocator.CauldronService.OnCauldronStatus -= HandleCauldronAfterCooldown;

        GlobalServiceLocator.UserService.OnReferAFriendPopup -= HandleServerOnReferAFriendPopup;

        GlobalServiceLocator.UserService.OnCurrencyUpdated -= HandleOnCurrencyUpdated;
        CauldronController.OnCurrencyChanged -= HandleOnCauldronCurrencyChanged;

        GlobalServiceLocator.ShopService.OnProductPurchaseAttempt -= HandleOnProductPurchaseAttempt;
        GlobalServiceLocator.ShopService.OnProductPurchaseResult -= HandleOnProductPurchaseResult;

        GlobalServiceLocator.UserService.OnRedeemSucceeded -= HandleServerOnRedeemSucceeded;
        GlobalServiceLocator.UserService.OnRedeemFailed -= HandleServerOnRedeemFailed;

        Application.lowMemory -= OnLowMemory;
    }

    /// <summary>
    /// After a dropped server connection, any current party is reset through the friend service.
    /// </summary>
    private void HandleServerOnDisconnected()
    {
        if (GlobalServiceLocator.FriendService.InParty)
        {
            GlobalServiceLocator.FriendService.ResetParty();
        }
    }

    /// <summary>
    /// Joining a party jumps to the Party view, and leaving while on it returns to StartingView.
    /// Other views are left as they are when not in a party.
    /// </summary>
    private void HandleOnPartyStatusChanged(bool inParty)
    {
        Debug.LogFormat("Entered HomeSceneController.HandleOnPartyStatusChanged - inParty = {0}", inParty.ToString());
        if (PlayButtonLabel != null)
        {
            PlayButtonLabel.text = l10n(inParty ? "GUI_PARTY_BUTTON" : "GUI_PLAY_BUTTON");
        }

        if (!inParty && activeView == View.Party)
        {
            ShowView(StartingView);
        }
        else if (inParty && activeView != View.Party)
        {
            ShowView(View.Party);
        }
    }

    /** 
     * Show the passed in view. Internally this just toggles the visibility
     * of the corresponding GameObject.
     */
    public void ShowView(View view)
    {
        Debug.LogFormat("Entered HomeSceneController.ShowView() - View passed in: {0}", view);

        // Leaving the Party view puts the play state back to Home before the new view's objects
        // are shown.
        if (activeView == View.Party && view != View.Party)
        {
            currentPlayState_ = PlayState.Home;
        }

        // Hides the previous view's objects first. Objects with a HomeViewController go through
        // its overridable SetActive; others are toggled directly.
        if (ViewStates.ContainsKey(activeView))
        {
            foreach (var state in ViewStates[activeView].Views)
            {
                var viewController = state.GetComponent<HomeViewController>();
                if (viewController != null)
                {
                    viewController.SetActive(false);
                }
                else
                {
                    state.SetActive(false);                    
                }
            }
        }

        // Same rule for showing. An object listed under both views is hidden and then shown again,
        // so it ends visible.
        if (ViewStates.ContainsKey(view))
        {
            foreach (var state in ViewStates[view].Views)
            {
                var viewController = state.GetComponent<HomeViewController>();
                if (viewController != null)
                {
                    viewController.SetActive(true);
                }
                else
                {
                    state.SetActive(true);
                }
            }
        }

        if (view == View.Home)
        {
            // Restarts the homepage music only if it is not already playing, so returning to Home
            // again keeps the current track.
            if (!IsMusicPlaying("Sound/Home/HomepageMusic"))
            {
                StopMusic();
                PlayMusic("Sound/Home/HomepageMusic", loop: true, channel: AudioController.AudioChannel.Music);
            }

            BackButton.SetActive(true);
        }
        else
        {
            BackButton.SetActive(true);
        }

        // Set after the toggling so the hide loop above still used the old view.
        activeView = view;

        // update cauldron icon if home menu icon is active (if only HomeSceneController active)
        if (CauldronMenuIconAnimator.gameObject.activeInHierarchy)
        {
            SetCauldronIcon(IsCauldronActive());
        }
    }

    public void CustomizationHandler()
    {
        PlaySound("Sound/Common/ClickSound");
        ShowView(View.Customization);
    }

    public void ShopHandler()
    {
        PlaySound("Sound/Common/ClickSound");
        ShowView(View.Shop);
    }

    public void AchievementsHandler()
    {
        PlaySound("Sound/Common/ClickSound");
        ShowView(View.Achievements);
    }

    public void StatsHandler()
    {
        PlaySound("Sound/Common/ClickSound");
        ShowView(View.Statistics);
    }

    public void CauldronHandler()
    {
        PlaySound("Sound/Common/ClickSound");
        ShowView(View.Cauldron);
    }


    /// <summary>
    /// Checks three cases in order. In a party, it reopens the Party view. In the ranked queue, it
    /// asks whether to leave. Otherwise it goes to game-mode selection, starting the user session
    /// on the first such click.
    /// </summary>
    public void PlayHandler()
    {
        PlaySound("Sound/Common/ClickSound");

        if (GlobalServiceLocator.FriendService.InParty)
        {
            ShowView(View.Party);
        }
        else if (currentPlayState_ == PlayState.InQueue)
        {
            string title = l10n("GUI_RANKED_EXIT_QUEUE_TITLE");
            string message = l10n("GUI_RANKED_EXIT_QUEUE_MESSAGE");

            if (dialogExit != null)
            {
                dialogExit.Close();
            }

            // Only YES calls LeaveRankedQueue; other buttons do nothing in this handler.
            dialogExit = ShowDialog(title, message, DialogDetails.IconType.QUESTION, DialogDetails.Preset.YES_NO).AutoClose();
            dialogExit.OnButtonActivated += (int button) =>
            {
                if (button == (int)DialogController.DialogActionButton.YES)
                {
                    GlobalServiceLocator.LobbyService.LeaveRankedQueue();
                }
            };
        }
        else
        {
            if (firstGameOfSession_)
            {
                // The grist value goes through a fixed chain of add and multiply steps before
                // InitializeUserSession. For example, grist 0 becomes 127, 3556, 3544, 10632,
                // 10684 and finally 235048.
                int grist = GlobalServiceLocator.UserService.UserInfo.Grist;
                grist += 127;
                grist *= 28;
                grist -= 12;
                grist *= 3;
                grist += 52;
                grist *= 22;
                firstGameOfSession_ = false;
                GlobalServiceLocator.UserService.InitializeUserSession(grist);
            }

            ShowView(View.GameModeSelect);
        }
    }

    /// <summary>
    /// Needs a game mode selected in GameModeController; it stores that mode on the friend service
    /// before CreateParty. With no selection, an error dialog asks the user to pick one.
    /// </summary>
    public void HandleClickCreateParty()
    {
        Debug.Log("Entered HomeSceneController.HandleClickCreateParty");
        PlaySound("Sound/Common/ClickSound");

        if (GameModeController.SelectedMode != null)
        {
            string brand = GlobalServiceLocator.UserService.CurrentBrand.ToString();
            GameModeData.GameModeType selectedType = GameModeController.SelectedType;
            GameModeData.GameMode selectedMode = GameModeController.SelectedMode;

            Debug.LogFormat("User clicked Create Party! Selected - brand({0}) gametype({1}) gamemode({2})",
                    brand, selectedType.Name, selectedMode.Name);

            GlobalServiceLocator.FriendService.GameMode = selectedMode;
            GlobalServiceLocator.FriendService.CreateParty();
        }
        else
        {
            ShowDialog(l10n("GUI_INVALID_SELECTION_SHORT"), l10n("GUI_SELECT_GAME_MODE"), DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
        }
    }

    public void OnFriendsButtonClick()
    {
        FriendsPanelController.ShowView(1);
    }

    public void OnNotificationsButtonClick()
    {
        FriendsPanelController.ShowView(0);
    }


    /// <summary>
    /// On any view other than Home this returns to Home. On Home it asks for confirmation and quits
    /// the application on YES.
    /// </summary>
    public void BackHandler()
    {
        PlaySound("Sound/Common/ClickSound");

        if (activeView != View.Home)
        {
            ShowView(View.Home);
        }
        else
        {
            if (dialogExit != null)
            {
                dialogExit.Close();
            }

            string title = l10n("GUI_EXIT_SALEM");
            string message = l10n("GUI_ARE_YOU_SURE_EXIT");

            dialogExit = ShowDialog(title, message, DialogDetails.IconType.QUESTION, DialogDetails.Preset.YES_NO).AutoClose();
            dialogExit.OnButtonActivated += (int button) =>
            {
                if (button == (int)DialogController.DialogActionButton.YES)
                {
                    Application.Quit();
                }
            };
        }
    }

    /// <summary>
    /// isRequeue arrives as an int, and any nonzero value counts as a requeue and adds the
    /// back-in-queue popup; for example, 1 shows it and 0 does not. The view is switched to Home,
    /// where the ranked play label and queue countdown are set.
    /// </summary>
    private void HandleOnStartRankedQueue(int isRequeue, int secondsUntilQueue)
    {
        Debug.LogFormat("Entered HandleStartRankedQueue - isRequeue: {0}, secondsTillQueue: {1}", isRequeue, secondsUntilQueue);

        currentPlayState_ = PlayState.InQueue;
        ShowView(View.Home);
        SetPlayButtonMode(PlayButtonMode.Ranked);
        RankedQueueTimerLabel.Seconds = secondsUntilQueue;

        if (Convert.ToBoolean(isRequeue))
        {
            rankedBackInQueuePopupController = PopupController.ShowRankedBackInQueuePopup();
        }
    }

    private void HandleOnAcceptRankedPopup()
    {
        Debug.Log("Entered HandleOnAcceptRankedPopup");

        // Closes any earlier accept popup, open quit or leave-queue dialog, and back-in-queue
        // popup first, so only the new accept popup stays on screen.
        if (acceptRankedPopup != null)
        {
            acceptRankedPopup.Close();
        }

        if (dialogExit != null)
        {
            dialogExit.Close();
        }

        if (rankedBackInQueuePopupController != null)
        {
            rankedBackInQueuePopupController.Close();
        }

        acceptRankedPopup = PopupController.ShowAcceptRankedPopup();
        // HumanPlayer accepts the match and LeavePlayer declines it; any other value is only
        // logged.
        acceptRankedPopup.OnButtonActivated += (button) =>
        {
            switch (button)
            {
                case (int)AcceptRankedPopupController.AcceptRankedActionButton.HumanPlayer:
                    Debug.Log("User accepted the Ranked Match.");
                    GlobalServiceLocator.LobbyService.AcceptRankedQueue();
                    break;

                case (int)AcceptRankedPopupController.AcceptRankedActionButton.LeavePlayer:
                    Debug.Log("User declined the Ranked Match.");
                    GlobalServiceLocator.LobbyService.LeaveRankedQueue();
                    break;

                default:
                    Debug.LogWarningFormat("Unexpected button value in HandleOnAcceptRankedPopup - button value: {0}", button);
                    break;
            }
        };
    }

    private void HandleOnRankedTimeoutDuration(int duration)
    {
        Debug.LogFormat("Entered HandleRankedTimeoutDuration - Duration: {0}", duration);

        currentPlayState_ = PlayState.Home;
        PopupController.ShowRankedTimeoutPopup(duration);
    }

    /// <summary>
    /// Restores the standard play button, hides the queue timer and closes an accept popup that may
    /// still be open.
    /// </summary>
    private void HandleOnLeaveRankedQueue()
    {
        Debug.Log("Entered HandleOnLeaveRankedQueue");

        currentPlayState_ = PlayState.Home;
        SetPlayButtonMode(PlayButtonMode.Standard);

        if (acceptRankedPopup != null)
        {
            acceptRankedPopup.Close();
        }
    }

    /// <summary>
    /// Ranked mode swaps the label and shows the queue countdown; standard mode restores the play
    /// label and hides the countdown.
    /// </summary>
    private void SetPlayButtonMode(PlayButtonMode mode)
    {
        switch (mode)
        {
            case PlayButtonMode.Standard:
                PlayButtonLabel.SetText(l10n("GUI_PLAY_BUTTON"));
                RankedQueueTimerLabel.gameObject.SetActive(false);
                break;

            case PlayButtonMode.Ranked:
                PlayButtonLabel.SetText(l10n("GUI_RANKED_QUEUE"));
                RankedQueueTimerLabel.gameObject.SetActive(true);
                break;

            default:
                Debug.LogWarningFormat("Unhandled PlayButtonMode in SetPlayButtonMode: {0}", mode);
                break;
        }
    }

    private void HandleCauldronDataReceived(Cauldron cauldron)
    {
        InitializeCauldron();
    }

    /// <summary>
    /// Runs on every status reply. The timer-zero handler is removed first so repeated replies
    /// never stack it. Both timers then restart from CooldownTimeRemaining, and the handler is
    /// added back only while a cooldown remains; for example, 3600 seconds subscribes it and 0 does
    /// not.
    /// </summary>
    private void InitializeCauldron()
    {
        UnityEngine.Debug.Log("Initializing cauldron in HomeSceneController");

        cauldronActivationTimerController.OnCauldronTimerZero -= RequestCauldronOnCooldown;

        // start new timer - tied to CooldownTimeRemaining
        CauldronCooldownLabel.Seconds = GlobalServiceLocator.CauldronService.CooldownTimeRemaining;
        cauldronActivationTimerController.Seconds = GlobalServiceLocator.CauldronService.CooldownTimeRemaining;

        CauldronActivationChange();

        if (cauldronActivationTimerController.Seconds > 0)
        {
            // request new cauldron status update on timer 0
            cauldronActivationTimerController.OnCauldronTimerZero += RequestCauldronOnCooldown;
        }
    }

    // request cauldron status update with exp timestamp refresh, to trigger 'data updated flag' - only happens from countdown
    private void RequestCauldronOnCooldown()
    {
        Debug.Log("Requesting cauldron on cooldown");
        cauldronActivationTimerController.OnCauldronTimerZero -= RequestCauldronOnCooldown;
        // Subscribed just before the request so the reply also runs CauldronActivationChange; the
        // handler removes itself after one call.
        GlobalServiceLocator.CauldronService.OnCauldronStatus += HandleCauldronAfterCooldown;
        GlobalServiceLocator.CauldronService.RequestCauldronStatus(isCooldownRequest: true);
    }

    private void HandleCauldronAfterCooldown(Cauldron cauldron)
    {
        // Removing itself first makes this handler run once per RequestCauldronOnCooldown.
        GlobalServiceLocator.CauldronService.OnCauldronStatus -= HandleCauldronAfterCooldown;

        CauldronActivationChange();
    }

    /// <summary>
    /// Switches between the daily-brew label and the cooldown countdown based on IsCauldronActive,
    /// changing each object only when its active state differs.
    /// </summary>
    private void CauldronActivationChange()
    {
        Debug.Log("Entering CauldronActivationChange");
        bool active = IsCauldronActive();

        if (active)
        {
            // hide timer
            if (CauldronCooldownLabel.gameObject.activeSelf)
            {
                CauldronCooldownLabel.gameObject.SetActive(false);
            }


            if (!DailyBrewLabel.gameObject.activeSelf)
            {
                DailyBrewLabel.gameObject.SetActive(true);
            }

            // play witch cackle sound on new brew
            if (GlobalServiceLocator.CauldronService.CurrentCauldron.DataUpdatedByCooldownExpFlag == CauldronConstants.COOLDOWN_RESPONSE_RECEIVED)
            {
                UnityEngine.Debug.Log("Playing Witch Cackle sound");
                PlaySound("Sound/Cauldron/Cackle");
            }
        }
        else
        {
            // show timer
            if (!CauldronCooldownLabel.gameObject.activeSelf)
            {
                CauldronCooldownLabel.gameObject.SetActive(true);
            }


            if (DailyBrewLabel.gameObject.activeSelf)
            {
                DailyBrewLabel.gameObject.SetActive(false);
            }
        }

        // update cauldron icon if home menu icon is active (if only HomeSceneController active)
        if (CauldronMenuIconAnimator.gameObject.activeInHierarchy)
        {
            SetCauldronIcon(active);
        }
    }

    /// <summary>
    /// Either condition is enough. For example, prize not ready with the timer at 0 gives true,
    /// while prize not ready with 120 seconds left gives false. The timer value comes from
    /// InitializeCauldron.
    /// </summary>
    private bool IsCauldronActive()
    {
        bool active = false;
        // Cauldron is active in either of 2 conditions:
        // - Cooldown timer is 0 or below 0
        // - Prize is ready to claim
        bool prizeReady = GlobalServiceLocator.CauldronService.CurrentCauldron.IsPrizeReadyToClaim();
        active = prizeReady || Convert.ToInt32(cauldronActivationTimerController.Seconds) <= 0;

        return active;
    }

    // updates the cauldron icon (from home menu) based on boolean flag
    private void SetCauldronIcon(bool cauldronActive)
    {
        if (cauldronActive)
        {
            // Animator states are played by name hash, so the Animator needs states named Brewing
            // and Empty.
            int hash = Animator.StringToHash("Brewing");
            CauldronMenuIconAnimator.Play(hash);
        }
        else
        {
            int hash = Animator.StringToHash("Empty");
            CauldronMenuIconAnimator.Play(hash);
        }
    }

    /* 
	 * For local player to start brewing or to get a randomized brew prize
	 * we need to update the lobby user's currency
	 * client should update currency here
	*/
    private void HandleOnCauldronCurrencyChanged(CurrencyType currencyType, int currencyTotal)
    {
        //update the canvas
        CurrencyController.UpdateCurrencyDisplay(currencyType, currencyTotal);
    }


    /* Shop events */
    private void HandleOnProductPurchaseAttempt(Shop.CommonItemData data, int quantity)
    {
        currentPurchaseAttemptData_ = data;
        currentPurchaseAttemptQuantity_ = quantity;
    }

    /// <summary>
    /// Uses the data stored by the latest HandleOnProductPurchaseAttempt, so an attempt event must
    /// arrive before its result for the popup to show the item.
    /// </summary>
    private void HandleOnProductPurchaseResult(ProductPurchaseResult result)
    {
        purchaseResultPopup.ShowPopup(result, currentPurchaseAttemptData_, currentPurchaseAttemptQuantity_);

        // Clear the attempt now that we have a result; stale data causes problems with eg purchasing through daily bonus, which listens for a different event.
        currentPurchaseAttemptData_ = null;
        // Resets to 1, not 0, so a result with no attempt before it shows a null item with
        // quantity 1.
        currentPurchaseAttemptQuantity_ = 1;
    }

    private void HandleServerOnRedeemFailed(RedeemResult result)
    {
        redeemResultPopup.ShowPopup(result);
    }

    private void HandleServerOnRedeemSucceeded(int itemType, int itemId, List<string> additionalValues)
    {
        redeemResultPopup.ShowPopup(itemType, itemId, additionalValues);
    }

    /// <summary>
    /// While the Cauldron view is open, this skips the display update;
    /// HandleOnCauldronCurrencyChanged updates it instead.
    /// </summary>
    private void HandleOnCurrencyUpdated(CurrencyType currencyType, int currencyTotal)
    {
        // For cauldron - updates immediately
        if (activeView != View.Cauldron)
        {
            CurrencyController.UpdateCurrencyDisplay(currencyType, currencyTotal);
        }
    }

    /// <summary>
    /// Creates the popup under the first Canvas among this object's children. With no Canvas,
    /// nothing is shown and a warning is logged.
    /// </summary>
    private void HandleServerOnReferAFriendPopup(int updateType, int townPointsAwarded)
    {
        // Find the Canvas needed to get the RectTransform.
        Canvas canvas = GetComponentInChildren<Canvas>();
        if (canvas != null)
        {
            PlaySound("Sound/Common/ClickSound");
            var newPopup = CreatePrefab(referAFriendPopup, canvas.GetComponent<RectTransform>());
            newPopup.Load(updateType, townPointsAwarded);
        }
        else
        {
            Debug.LogWarning("Unable to find target canvas to parent to referAFriendPopup.");
        }
    }

    /// <summary>
    /// Shows a warning dialog first. Any button on it then opens the name-change popup under the
    /// child Canvas, so the popup appears only after the dialog is answered.
    /// </summary>
    private void HandleOnNameChangeRequired()
    {
		string title = l10n("GUI_FLUMMERY");        
        string message = l10n("GUI_ACCOUNT_NAME_CHANGE_REQUIRED");

        PlaySound("Sound/Common/Error");

        var changeNameDialog = ShowDialog(title, message, DialogDetails.IconType.WARNING, DialogDetails.Preset.OK).AutoClose();
        changeNameDialog.OnButtonActivated += (int button) =>
        {

            Canvas canvas = GetComponentInChildren<Canvas>();
            if (canvas != null)
            {
                NameChangePopupController popup = CreatePrefab(nameChangePopup, canvas.GetComponent<RectTransform>());
                if (popup != null)
                {
                    popup.ShowPopup(false, true);
                }
                else
                {
                    Debug.LogError("Unable to instantiate Name Change Popup.");
                }
            }
        };
    }

    /// <summary>
    /// Shrinks the active panel by the keyboard height through sizeDelta, checking FriendsPanel
    /// before PartyPanel. For example, a 600-pixel keyboard gives sizeDelta (0, -600).
    /// </summary>
    public void HandleOnKeyboardOpened(Rect area)
    {
        if (FriendsPanel.gameObject.activeInHierarchy)
        {
            FriendsPanel.sizeDelta = new Vector2(0, -area.height);
        }
        else if (PartyPanel.gameObject.activeInHierarchy)
        {
            PartyPanel.sizeDelta = new Vector2(0, -area.height);
        }
    }

    /// <summary>
    /// Undoes HandleOnKeyboardOpened by resetting the active panel's sizeDelta to zero, choosing
    /// the panel in the same Friends-then-Party order.
    /// </summary>
    public void HandleOnKeyboardClosed()
    {
        if (FriendsPanel.gameObject.activeInHierarchy)
        {
            FriendsPanel.sizeDelta = new Vector2(0, 0);
        }
        else if (PartyPanel.gameObject.activeInHierarchy)
        {
            PartyPanel.sizeDelta = new Vector2(0, 0);
        }
    }

    /// <summary>
    /// Only logs the warning; this handler frees no memory.
    /// </summary>
    private void OnLowMemory()
    {
        Debug.LogWarning("<color=red>Low memory warning received.</color>");
    }
}
