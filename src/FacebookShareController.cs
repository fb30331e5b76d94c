/*
 * Shows a Facebook share popup for a win or an achievement a few seconds after the game service
 * reports one, but only when Facebook is initialized and the user is logged in. Achievements are
 * also limited to the end-game phase. Each report stores its id and schedules a PopupTimer. When
 * the countdown completes, the handler checks the stored id and creates the popup under the
 * nearest parent Canvas. The game-service subscriptions are made in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class FacebookShareController : UIController
{
    [SerializeField, Header("Popups")] public ShareAchievementPopupController shareAchievementPopup;
    [SerializeField] public ShareWinPopupController shareWinPopup;

    [SerializeField, Header("Timers")] public PopupTimer ShareWinTimer;
    [SerializeField] public PopupTimer ShareAchievementTimer;

    /// <summary>
    /// The ids are read when the countdown completes, so a later report arriving before then
    /// replaces the id that gets shown.
    /// </summary>
    private int winningGroupId_;
    private int achievementId_;
    
    /// <summary>
    /// Delay in seconds before either share popup appears.
    /// </summary>
    private const int SECONDS_REMAINING = 4;

    private void Start()
    {
        GlobalServiceLocator.GameService.OnFacebookShareWin += HandleOnFacebookShareWin;
        GlobalServiceLocator.GameService.OnFacebookShareAchievement += HandleOnFacebookShareAchievement;    
    }

    private void OnDestroy()
    {
        GlobalServiceLocator.GameService.OnFacebookShareWin -= HandleOnFacebookShareWin;
        GlobalServiceLocator.GameService.OnFacebookShareAchievement -= HandleOnFacebookShareAchievement;
    }

    private void Update() {}

    private void HandleOnFacebookShareWin(int winningGroupId)
    {
        if (GlobalServiceLocator.FacebookService.IsInitializedAndLoggedIn())
        {
            winningGroupId_ = winningGroupId;
            InitializeShareWinTimer();
        }
    }

    private void HandleOnFacebookShareAchievement(int achievementId)
    {
        if (GlobalServiceLocator.FacebookService.IsInitializedAndLoggedIn())
        {
            Debug.LogFormat("Facebook Share Achievement | Current Game Phase: {0}", GlobalServiceLocator.GameService.ActiveGameState.CurrentPhase);

            // Achievements can happen during the game as well, so we want to block most things from happening during that time
            if (GlobalServiceLocator.GameService.ActiveGameState.CurrentPhase == GameState.Phase.EndGame)
            {
                Debug.LogFormat("Showing Share Achievement: {0}", achievementId);
                achievementId_ = achievementId;
                InitializeShareAchievementTimer();
            }
        }
    }

    private void InitializeShareWinTimer()
    {
        if (ShareWinTimer != null)
        {
            ShareWinTimer.ScheduleFor(SECONDS_REMAINING);
            // Removing the handler before adding it keeps exactly one subscription, however many
            // times a share is scheduled.
            ShareWinTimer.OnCountdownComplete -= HandleOnShareWinCountdownComplete;
            ShareWinTimer.OnCountdownComplete += HandleOnShareWinCountdownComplete;
        }
    }

    private void InitializeShareAchievementTimer()
    {
        if (ShareAchievementTimer != null)
        {
            ShareAchievementTimer.ScheduleFor(SECONDS_REMAINING);
            ShareAchievementTimer.OnCountdownComplete -= HandleOnShareAchievementCountdownComplete;
            ShareAchievementTimer.OnCountdownComplete += HandleOnShareAchievementCountdownComplete;
        }
    }

    private void HandleOnShareWinCountdownComplete()
    {
        Debug.Log("Showing Facebook Share Win popup.");

        // Win group ids below 1 are rejected. For achievements, 0 is still accepted and only
        // negative ids are rejected.
        if (winningGroupId_ < 1)
        {
            Debug.LogWarningFormat("Unrecognized winning group: {0}", winningGroupId_);
        }
        else
        {
            Canvas targetCanvas = GetComponentInParent<Canvas>();
            if (targetCanvas != null)
            {
                // The popup is parented to the RectTransform of the closest Canvas above this
                // object, so it draws on the same UI canvas.
                var popup = CreatePrefab(shareWinPopup, targetCanvas.GetComponent<RectTransform>());
                popup.Load(winningGroupId_);
            }
            else
            {
                Debug.LogWarning("Unable to find target canvas to parent to shareWinPopup.");
            }
        }
    }

    private void HandleOnShareAchievementCountdownComplete()
    {
        Debug.Log("Showing Facebook Share Achievement popup.");

        if (achievementId_ < 0)
        {
            Debug.LogWarningFormat("Unrecognized achievement ID: {0}", achievementId_);
        }
        else
        {
            Canvas targetCanvas = GetComponentInParent<Canvas>();
            if (targetCanvas != null)
            {
                var popup = CreatePrefab(shareAchievementPopup, targetCanvas.GetComponent<RectTransform>());
                popup.Load(achievementId_);
            }
            else
            {
                Debug.LogWarning("Unable to find target canvas to parent to shareAchievementPopup.");
            }
        }
    }
}
