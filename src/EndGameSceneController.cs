/*
 * Runs the post-match screen in order: a result splash, an optional rank-up animation, the
 * game-results view, and then the end-game lobby with its chat. Start is a coroutine that first
 * waits for services, reads the active end-game data and fills the static labels, then steps
 * through the views. Update counts down two timers every frame: the daily first-win bonus and the
 * lobby's closing time. The lobby timer posts chat countdown messages about once per second. Each
 * view switch goes through SetActiveView, which toggles the panels and then raises
 * OnEndGameViewChanged so that other controllers can react.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Serialization;
using System.Collections.Generic;

public class EndGameSceneController : UIController
{
    [SerializeField] public GameObject splashPanel;
    [SerializeField] public TextMeshProUGUI splashResultText;
    [SerializeField] public Animator splashAnimator;
    [SerializeField] public Image splashGlowRing;
    [SerializeField] public Image splashLensFlare;

    [SerializeField] public GameObject rankUpPanel;
    [SerializeField] public EndGameRankUpController rankUpController;

    [SerializeField] public GameObject resultsPanel;
    [SerializeField] public GameObject headerPanelGameResult;
    [SerializeField] public GameObject headerPanelLobby;
    [SerializeField] public TextMeshProUGUI winOfTheDayHeaderLabel;
    [SerializeField] public GameObject mainPanelGameResults;
    [SerializeField] public GameObject characterPanel;
    [SerializeField] public GameObject petPanel;
    [SerializeField] public GameObject footerPanelNext;
    [SerializeField] public TextMeshProUGUI winOfTheDayFooterText;
    [SerializeField] public GameObject detailsControlPanel;
    [SerializeField] public GameObject chatPanel;
    [SerializeField] public ChatController chatController;

    [SerializeField] public TextMeshProUGUI headerResultLabel;
    [SerializeField] public TextMeshProUGUI gameTypeLabel;
    [SerializeField] public TextMeshProUGUI gameModeLabel;
    [SerializeField] public TextMeshProUGUI meritPointLabel;
    [SerializeField] public TextMeshProUGUI meritPointsEarnedLabel;
    [SerializeField] public TextMeshProUGUI meritPointsCalcLabel;

    [SerializeField] public TMP_ColorGradient VictoryFontGradient;
    [SerializeField] public TMP_ColorGradient DefeatFontGradient;
    [SerializeField] public TMP_ColorGradient DrawFontGradient;

    /// <summary>
    /// Seconds left before the lobby closes, kept as a float so each frame's Time.deltaTime can be
    /// subtracted from it.
    /// </summary>
    private float secondsUntilLobbyExpiration_;
    /// <summary>
    /// Stays false until Start has set secondsUntilLobbyExpiration_, so Update does not count down
    /// an unset value.
    /// </summary>
    private bool timerStarted = false;
    private bool lobbyExpired = false;


    private float secondsUntilBonusAvailable_;

    /// <summary>
    /// Begins as an empty lambda, so raising the event needs no null check even with no
    /// subscribers.
    /// </summary>
    public event Action<EndGameView> OnEndGameViewChanged = (a) => { };
    private string firstWinAvailableText_;
    private string firstWinAvailableInXText_;

    private EndGameData endGameData_;

    protected void RaiseOnEndGameViewChanged(EndGameView view)
    {
        OnEndGameViewChanged(view);
    }

	public EndGameData EndGameData { get { return endGameData_; } }
	/// <summary>
	/// The next whole second of Time.time at which the lobby countdown is processed. It limits chat
	/// messages to about one per second.
	/// </summary>
	int nextUpdate=1;
   
    private IEnumerator Start()
    {    
        // Everything below reads from the service locator, so it must wait here for initialization
        // to finish.
        yield return new WaitForServiceInitialization();
        endGameData_ = GlobalServiceLocator.GameService.ActiveEndGameData;
        firstWinAvailableText_ = l10n("GUI_FIRST_WIN_BONUS_AVAILABLE");
        firstWinAvailableInXText_ = l10n("GUI_TIME_UNTIL_UNTIL_WIN_OF_THE_DAY_IS_AVAILABLE");
        secondsUntilBonusAvailable_ = GlobalServiceLocator.UserService.DailyBonusWinTimeRemaining;
        UpdateDailyFirstWinBonusTime();

        // The lobby countdown starts 8 seconds below the end-game time from the data. For example,
        // an EndGameTimeSeconds of 120 starts the countdown at 112.
        secondsUntilLobbyExpiration_ = endGameData_.EndGameTimeSeconds - 8;
        timerStarted = true;

        SetGameTypeAndModeText();
        SetMeritPointText();

        SetActiveView(EndGameView.Splash);
		// Start waits here while the splash coroutine runs, including its 2-second hold, before it
		// looks at the rank-up case.
		yield return StartCoroutine(PlaySplash());

		if(isRankingUp())
		{
			SetActiveView(EndGameView.RankUp);
            yield return StartCoroutine(rankUpController.PlayRankUp(endGameData_));
		}

        // Start shows the results view only after the splash and any rank-up have finished. The
        // lobby view comes later, from HandleClickNext.
        SetActiveView(EndGameView.GameResults);
    }

    private void Update()
    {
        // This countdown runs from the first frame. Until Start assigns the real remaining time,
        // it counts down from 0.
        secondsUntilBonusAvailable_ -= Time.deltaTime;
        UpdateDailyFirstWinBonusTime();

        if (timerStarted && !lobbyExpired)
        {
            secondsUntilLobbyExpiration_ -= Time.deltaTime;
			if(Time.time >= nextUpdate)
			{
				// Jumps to the next whole second and does not step by one. For example, a frame at
				// Time.time 3.4 sets nextUpdate to 4, so a slow frame never triggers several
				// catch-up calls.
				nextUpdate = Mathf.FloorToInt(Time.time)+1;
				ProcessLobbyExpirationUpdate();
			}   
        }
    }

    void ProcessLobbyExpirationUpdate()
    {
        if (lobbyExpired)
            return;

        // Convert.ToInt32 rounds to the nearest integer and does not truncate, so 0.4 seconds
        // already counts as expired. The closing message is posted once, because lobbyExpired then
        // stops further processing.
        if (Convert.ToInt32(secondsUntilLobbyExpiration_) <= 0 && !lobbyExpired)
        {
            chatController.AddMessage(string.Format("<b>{0}</b>", l10n("GUI_CLOSING_END_GAME_LOBBY")), "server");
            lobbyExpired = true;
        }
        
        var timerMessage = string.Empty;
        var secondsUntilLobbyExpirationInt = Convert.ToInt32(secondsUntilLobbyExpiration_);
        // Above 30 seconds, a message is posted only on multiples of 30. Because the value must be
        // above 30, the first one is at 60 (the minute text), then 90, 120 and so on (the minutes
        // text).
        if (secondsUntilLobbyExpirationInt > 30 && secondsUntilLobbyExpirationInt % 30 == 0)
        {
            if (secondsUntilLobbyExpirationInt < 60)
                timerMessage = l10n("GUI_SECONDS_LEFT");
            else if (secondsUntilLobbyExpirationInt == 60)
                timerMessage = l10n("GUI_MINUTE_LEFT");
            else
                timerMessage = l10n("GUI_MINUTES_LEFT");
        }

        else if (((secondsUntilLobbyExpirationInt <= 30 && secondsUntilLobbyExpirationInt > 6) && secondsUntilLobbyExpirationInt % 5 == 0) || (secondsUntilLobbyExpirationInt <= 5 && secondsUntilLobbyExpirationInt > 0))
        {
            timerMessage = l10n("GUI_SECONDS_LEFT");
        }
        else
            return;
        var remainingTimeMessage = TimeUtils.ConvertToDHMSwLargestTwoElements(Convert.ToInt32(secondsUntilLobbyExpiration_),false,false);
	

	    // The formatted remaining time and the localized suffix are joined in one bold chat line
	    // from "server".
	    timerMessage = string.Format("<b>{0}{1}</b>", remainingTimeMessage, timerMessage);
        chatController.AddMessage(timerMessage, "server");
    }

    private void OnDestroy() { }


    private void SetActiveView(EndGameView view)
    {
        // The splash, rank-up and results panels are shown one at a time. GameResults and
        // EndGameLobby share the results and main panels but differ in their header, footer, chat,
        // character, pet and details panels.
        splashPanel.SetActive(view == EndGameView.Splash);
		rankUpPanel.SetActive(view == EndGameView.RankUp);
        resultsPanel.SetActive(view == EndGameView.GameResults || view == EndGameView.EndGameLobby);
        headerPanelGameResult.SetActive(view == EndGameView.GameResults);
        headerPanelLobby.SetActive(view == EndGameView.EndGameLobby);
        mainPanelGameResults.SetActive(view == EndGameView.GameResults || view == EndGameView.EndGameLobby);
        chatPanel.SetActive(view == EndGameView.EndGameLobby);
        characterPanel.SetActive(view == EndGameView.GameResults);
        petPanel.SetActive(view == EndGameView.GameResults);
        detailsControlPanel.SetActive(view == EndGameView.EndGameLobby);
        footerPanelNext.SetActive(view == EndGameView.GameResults);

        // Raised after the panels are toggled, so listeners see the new layout already active.
        RaiseOnEndGameViewChanged(view);
    }

    void UpdateDailyFirstWinBonusTime()
    {
        string dailyWinText = string.Empty;

        // Once the rounded remaining time reaches 0 or less, the available text replaces the
        // countdown.
        bool availableToStart = Convert.ToInt32(secondsUntilBonusAvailable_) <= 0;
        if (availableToStart)
            dailyWinText = firstWinAvailableText_;
        else
        {
            string timeText = TimeUtils.ConvertToHMSWithZeros(Convert.ToInt32(secondsUntilBonusAvailable_));
            dailyWinText = string.Format("<color=white>{0}</color>\n{1}", timeText, firstWinAvailableInXText_);
        }

        // Only labels currently visible are updated. Hidden ones are refreshed on a later frame,
        // because this runs every frame.
        if (winOfTheDayHeaderLabel.gameObject.activeInHierarchy)
            winOfTheDayHeaderLabel.SetText(dailyWinText);

        if (winOfTheDayFooterText.gameObject.activeInHierarchy)
            winOfTheDayFooterText.SetText(dailyWinText);
    }

    private void SetGameTypeAndModeText()
    {
        // The game mode is looked up by the id in the end-game data. The same lookup is repeated
        // in SetMeritPointText and isRankingUp.
        GameMode gameMode = GlobalServiceLocator.GameRulesService.GetGameRules().GameModes[endGameData_.GameModeId];
        bool isRannked = gameMode.LobbyType == LobbyType.Ranked;

        bool isOffseason = false;
        if (GlobalServiceLocator.UserService.RankedInfoMap != null && GlobalServiceLocator.UserService.RankedInfoMap.ContainsKey(gameMode.Id))
        {
            RankedInformation rankedInfo = GlobalServiceLocator.UserService.RankedInfoMap[gameMode.Id];
            isOffseason = rankedInfo.IsOffseason;
        }

        string modeLabel = gameMode.Label;
        // The offseason suffix is added only for ranked lobbies, and only when ranked info exists
        // for this mode.
        if (isRannked && isOffseason)
            modeLabel += string.Format(" <color=red>({0})</color>", l10n("GUI_OFFSEASON"));
        gameModeLabel.SetText(modeLabel);

        // The game type name comes from the last game type in the active rules whose mode list
        // contains this mode.
        string gameType = GlobalServiceLocator
            .GameService
            .ActiveGameRules
            .GameTypes
            .FindLast(s => s.GameModes.Contains(gameMode))
            .Name;
        gameTypeLabel.SetText(gameType);
    }

    private void SetMeritPointText()
    {
        //Total
        string meritPointsLocString = l10n("GUI_POST_GAME_MERIT_POINTS");
        int meritPointsTotal = GlobalServiceLocator.UserService.UserInfo.CurrencyTotal[CurrencyType.MeritPoints];
        // The localized string carries a %x% placeholder, which is filled with the player's total
        // merit points.
        meritPointsLocString = meritPointsLocString.Replace("%x%", meritPointsTotal.ToString());
        meritPointLabel.SetText(meritPointsLocString);

        //Earned
        int earnedMeritPoints = endGameData_.MeritPointsAwarded;
        string earnedMeritPointsString = string.Format("+{0}", earnedMeritPoints.ToString());
        float meritMultipler = GlobalServiceLocator.UserService.UserInfo.CurrencyMultiplier[CurrencyType.MeritPoints];
        // The multiplier is rounded before the check, so 1.5 rounds to 2 and shows "(X1.5)", while
        // 1.4 rounds to 1 and shows nothing.
        if (Convert.ToInt32(meritMultipler) > 1)
            earnedMeritPointsString = string.Format("{0} (X{1})", earnedMeritPointsString, meritMultipler);
        meritPointsEarnedLabel.SetText(earnedMeritPointsString);

        //How  is it calculated?
        GameMode gameMode = GlobalServiceLocator.GameRulesService.GetGameRules().GameModes[endGameData_.GameModeId];
        // The explanation of how points are calculated is shown only for rapid modes or custom
        // lobbies.
        meritPointsCalcLabel.gameObject.SetActive(gameMode.IsRapid || gameMode.LobbyType == LobbyType.Custom);
    }

    /// <summary>
    /// Returns true only in a ranked, in-season mode with a positive season high, when the tier of
    /// the current season high has a greater Id than the tier of the previous season high.
    /// </summary>
    private bool isRankingUp()
	{
		bool rankingUp = false;
		GameMode gameMode = GlobalServiceLocator.GameRulesService.GetGameRules().GameModes[endGameData_.GameModeId];

	    if (GlobalServiceLocator.UserService.RankedInfoMap != null &&
            GlobalServiceLocator.UserService.RankedInfoMap.ContainsKey(gameMode.Id))
	    {
	        RankedInformation rankedInfo = GlobalServiceLocator.UserService.RankedInfoMap[gameMode.Id];

	        if (rankedInfo != null)
	        {
	            var lobbyIsRanked = gameMode.LobbyType == LobbyType.Ranked;
	            if (lobbyIsRanked &&
	                !rankedInfo.IsOffseason && 
	                rankedInfo.SeasonHighRating > 0)
	            {
	                var previousRankTier = GlobalServiceLocator.GameRulesService.GetRatingTierForRating(rankedInfo.PreviousSeasonHigh);
	                var currentRankTier = GlobalServiceLocator.GameRulesService.GetRatingTierForRating(rankedInfo.SeasonHighRating);

	                if (currentRankTier.Id > previousRankTier.Id)
	                    rankingUp = true;
	            }
	        }
	    }
	    return rankingUp;
	}

	IEnumerator PlaySplash()
	{
		string resultText = string.Empty;
        // With no splash label, no result text is set, but the animation and the wait below still
        // run.
        if (splashResultText != null)
        {
            switch (endGameData_.GameResult)
            {
                case EndGameResult.Win:
                    resultText = l10n("GUI_VICTORY");
                    FormatWinResults(resultText, VictoryFontGradient, Color.green);
                    break;
                case EndGameResult.Loss:
                    resultText = l10n("GUI_DEFEAT");
                    FormatWinResults(resultText, DefeatFontGradient, Color.red);
                    break;
                case EndGameResult.Draw:
                    resultText = l10n("GUI_DRAW");
                    FormatWinResults(resultText, DrawFontGradient, Color.blue);
                    break;
                default:
                    Debug.LogWarningFormat("Unrecognized gameResult (w/l/d) in EndGameSceneController: {0}", endGameData_.GameResult);
                    // On an unrecognized result the coroutine ends at once: no animation plays and
                    // no wait happens, so Start moves on right away.
                    yield break;
            }
        }
		
		// The same "Victory" animation state plays for every result. Only the text, gradient and
		// colours set above tell win, loss and draw apart.
		splashAnimator.Play("Victory");
		yield return new WaitForSeconds(2.0f);
	}
	
	/// <summary>
	/// Applies the result to both the splash and the results header, so the later view shows the
	/// same text and gradient. The glow ring and lens flare share one tint.
	/// </summary>
	private void FormatWinResults(string resultText, TMP_ColorGradient gradient, Color color)
	{
		splashResultText.SetText(resultText);
		splashResultText.colorGradientPreset = gradient;
		splashLensFlare.color = splashGlowRing.color = color;

		headerResultLabel.SetText(resultText);
		headerResultLabel.colorGradientPreset = gradient;
	}

    public void HandleClickNext()
    {
        SetActiveView(EndGameView.EndGameLobby);
    }

    public void HandleClickLeave()
    {
        GlobalServiceLocator.GameService.LeaveEndGame();
    }

    public void HandlePlayClickSound()
    {
        PlaySound("Sound/Common/ClickSound");
    }
}
