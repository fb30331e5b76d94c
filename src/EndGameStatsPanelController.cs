/*
 * Fills the end-game statistics panel, choosing ranked or regular layout from the current game
 * mode's lobby type, and refreshes it each time the panel is enabled. The user's counters already
 * include the game just played. So the shown win, loss and draw counts are reduced by one for this
 * result, and a floating "+1" label marks the change. Ranked display further splits into placement
 * progress or rating details. Rating details come from the per-mode ranked information, the rating
 * tiers and this game's ELO change.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EndGameStatsPanelController : UIController
{
    [SerializeField] public GameObject rankedStatsPanel;
    [SerializeField] public GameObject regularStatsPanel;

    [SerializeField] public GameObject inRankedPanel;
    [SerializeField] public GameObject inPlacementPanel;

    [SerializeField] public TextMeshProUGUI winRegularNumLabel;
    [SerializeField] public TextMeshProUGUI lossRegularNumLabel;
    [SerializeField] public TextMeshProUGUI drawRegularNumLabel;
    [SerializeField] public TextMeshProUGUI gamesUntilRankedNumLabel;
    [SerializeField] public TextMeshProUGUI practiceGamesNumLabel;

    [SerializeField] public TextMeshProUGUI placementGamesPlayedNumLabel;

    [SerializeField] public TextMeshProUGUI winRankedNumLabel;
    [SerializeField] public TextMeshProUGUI lossRankedNumLabel;
    [SerializeField] public TextMeshProUGUI drawRankedNumLabel;
    [SerializeField] public TextMeshProUGUI rankLabel;
    [SerializeField] public TextMeshProUGUI seasonRatingNumLabel;
    [SerializeField] public TextMeshProUGUI seasonRatingPlusELO;
    [SerializeField] public TextMeshProUGUI seasonHighLabel;
    [SerializeField] public TextMeshProUGUI seasonHighRatingPlusELO;
    [SerializeField] public TextMeshProUGUI rankUpNumLabel;

    [SerializeField] public Image rankImage;

    //Win/Loss/Draw floating labels
    [SerializeField] public GameObject rankedWinPlusOne;
    [SerializeField] public GameObject rankedLossPlusOne;
    [SerializeField] public GameObject rankedDrawPlusOne;

    [SerializeField] public GameObject regularWinPlusOne;
    [SerializeField] public GameObject regularLossPlusOne;
    [SerializeField] public GameObject regularDrawPlusOne;

    [SerializeField] public GameObject seasonHighRatingPlusELO_GO;

    private IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
    }

    private void OnEnable()
    {
        // Runs on every enable, so each time the panel is shown it reflects the current end-game
        // data.
        ShowStats();
    }

    public void ShowStats()
    {
        EndGameData endGameData = GlobalServiceLocator.GameService.ActiveEndGameData;
        GameMode gameMode = GlobalServiceLocator.GameRulesService.GetGameRules().GameModes[endGameData.GameModeId];
        bool isRanked = gameMode.LobbyType == LobbyType.Ranked;

        rankedStatsPanel.SetActive(isRanked);
        regularStatsPanel.SetActive(!isRanked);

        // Without ranked info for this mode, the regular stats are filled even in a ranked lobby.
        // In that case the regular panel stays hidden and the ranked panel stays active.
        if (GlobalServiceLocator.UserService.RankedInfoMap != null &&
            GlobalServiceLocator.UserService.RankedInfoMap.ContainsKey(gameMode.Id))
        {
            RankedInformation rankedInfo = GlobalServiceLocator.UserService.RankedInfoMap[gameMode.Id];
            if (isRanked)
                ShowRankedStats(endGameData, rankedInfo);
            else
                ShowRegularStats(endGameData, rankedInfo);
        }
        else
        {
            ShowRegularStats(endGameData, null);
        }
    }

    private void ShowRankedStats(EndGameData endGameData, RankedInformation rankedInfo)
    {
        if (rankedInfo == null)
        {
            // Falls back to regular stats when ranked info is missing.
            ShowRegularStats(endGameData, rankedInfo);
            return;
        }

        //Win/Loss/Draw
        if (rankedInfo.IsOffseason)
        {
            // In the offseason the season totals are shown as they are, with no subtraction and no
            // "+1", matching the floating-label rule below.
            winRankedNumLabel.SetText(rankedInfo.SeasonWins.ToString());
            lossRankedNumLabel.SetText(rankedInfo.SeasonLosses.ToString());
            drawRankedNumLabel.SetText(rankedInfo.SeasonDraws.ToString());
        }
        else
        {
            // The count matching this game's result is shown one lower. For example, a win with
            // SeasonWins 8 shows 7, and the "+1" label completes it to 8.
            int winCount = endGameData.GameResult == EndGameResult.Win ? rankedInfo.SeasonWins - 1 : rankedInfo.SeasonWins;
            int lossCount = endGameData.GameResult == EndGameResult.Loss ? rankedInfo.SeasonLosses - 1 : rankedInfo.SeasonLosses;
            int drawCount = endGameData.GameResult == EndGameResult.Draw ? rankedInfo.SeasonDraws - 1 : rankedInfo.SeasonDraws;
            winRankedNumLabel.SetText(winCount.ToString());
            lossRankedNumLabel.SetText(lossCount.ToString());
            drawRankedNumLabel.SetText(drawCount.ToString());
        }

        //Ranked/Placement Sections
        bool inPlacement = rankedInfo.InPlacementMatches() || rankedInfo.FinishedPlacementMatchesThisGame();
        inRankedPanel.SetActive(!inPlacement);
        inPlacementPanel.SetActive(inPlacement);
        if (inPlacement)
            ShowPlacementStats(rankedInfo);
        else
            ShowRankedStatsDetails(endGameData, rankedInfo);

        //Win/Loss/Draw floating labels
        //Normally the data has already been updated to be inclusive of the latest EndGameData so it is quicker to 
        //  just display the +1, but in the Offseason case we don't count these, thus we'll just not display anything to keep
        //  the player from dwelling on it.
        rankedWinPlusOne.SetActive(endGameData.GameResult == EndGameResult.Win && !rankedInfo.IsOffseason);
        rankedLossPlusOne.SetActive(endGameData.GameResult == EndGameResult.Loss && !rankedInfo.IsOffseason);
        rankedDrawPlusOne.SetActive(endGameData.GameResult == EndGameResult.Draw && !rankedInfo.IsOffseason);
    }

    private void ShowPlacementStats(RankedInformation rankedInfo)
    {
        int placementsCompleted = rankedInfo != null ? rankedInfo.RankedGamesPlayed() : 0;
        int placementsRequired = rankedInfo != null ? rankedInfo.PlacementGamesRequired : 0;
        placementGamesPlayedNumLabel.SetText(string.Format("{0}/{1}", placementsCompleted, placementsRequired));
    }

    private void ShowRankedStatsDetails(EndGameData endGameData, RankedInformation rankedInfo)
    {
        int seasonRating = rankedInfo != null ? rankedInfo.SeasonRating : 0;
        int previousSeasonRating = rankedInfo != null ? rankedInfo.PreviousSeasonRating : 0;
        int seasonHighRating = rankedInfo != null ? rankedInfo.SeasonHighRating : 0;
        int previousSeasonHigh = rankedInfo != null ? rankedInfo.PreviousSeasonHigh : 0;

        RatingTier rankTier = GlobalServiceLocator.GameRulesService.GetRatingTierForRating(seasonHighRating);

        //Current Rank
        string rankLocString = l10n("GUI_POST_GAME_LOBBY_RANK_X");
        string tierNameString = l10n("GUI_PARTY_PENDING");
        if (rankTier != null)
            tierNameString = rankTier.Name;
        // The first Replace wraps the placeholder in a white colour tag, and the second fills it
        // in. For example, "Rank: %x%" becomes "Rank: <color=white>Gold</color>".
        rankLocString = rankLocString.Replace("%x%", "<color=white>%x%</color>").Replace("%x%", tierNameString);
        rankLabel.SetText(rankLocString);

        //Rank Badge
        if (rankTier != null)
        {
            string spriteId = rankTier.Icon;
            if (spriteId != string.Empty)
            {
                Debug.LogFormat("Attempting to load sprite {0}", spriteId);
                // The sprite loads asynchronously. The image is set and enabled only when the load
                // finishes, and stays as it was if there is no tier or the icon id is empty.
                CreateSprite(spriteId).Then(sprite =>
                {
                    rankImage.sprite = sprite;
                    rankImage.enabled = true;
                    rankImage.preserveAspect = true;
                });
            }
        }

        //ELO Rank (and rank change if any)
        int seasonRatingChange = seasonRating - previousSeasonRating;
        // When the rating changed, the previous rating is shown with this game's ELOChange beside
        // it. For example, 1200 to 1215 with an ELOChange of 15 shows "1200" and "+15". The
        // ELOChange comes from the end-game data, not from the computed difference.
        if (previousSeasonRating >= 0 && seasonRatingChange != 0)
        {
            int eloChangeNum = endGameData.ELOChange;
            string eloChangeString = eloChangeNum.ToString();
            if (eloChangeNum >= 0)
                eloChangeString = "+" + eloChangeString;
            seasonRatingPlusELO.SetText(eloChangeString);
            seasonRatingNumLabel.SetText(previousSeasonRating.ToString());
        }
        else
        {
            seasonRatingNumLabel.SetText(seasonRating.ToString());
        }

        //ELO High Rank (and rank change if any)
        string seasonHighString = l10n("GUI_SEASON_HIGH_X");
        string eloHighString = l10n("GUI_PARTY_PENDING");
        int seasonHighRatingChange = seasonHighRating - previousSeasonHigh;
        // Only a rise in season high shows the old value with a "+" difference. For example, 1300
        // to 1320 shows 1300 and "+20". Otherwise the current high is shown and the change label
        // is hidden.
        if (previousSeasonHigh >= 0 && seasonHighRatingChange > 0)
        {
            eloHighString = previousSeasonHigh.ToString();
            string eloHighChangeString = seasonHighRatingChange.ToString();
            eloHighChangeString = "+" + eloHighChangeString;

            seasonHighRatingPlusELO.SetText(eloHighChangeString);
            seasonHighRatingPlusELO_GO.SetActive(true);

            seasonHighString = seasonHighString.Replace("%x%", "<color=white>%x%</color>").Replace("%x%", eloHighString);
        }
        else
        {
            eloHighString = seasonHighRating.ToString();
            seasonHighString = seasonHighString.Replace("%x%", "<color=white>%x%</color>").Replace("%x%", eloHighString);
            seasonHighRatingPlusELO_GO.SetActive(false);
        }
        seasonHighLabel.SetText(seasonHighString);

        //Rank Up At
        string rankUpString = string.Empty;
        RatingTier maxRating = GlobalServiceLocator.GameRulesService.GetHighestPossibleRatingTier();
        // No tier counts as not at max, so with no tier the rank-up target falls back to 0.
        bool atMaxRating = rankTier != null && rankTier.Id == maxRating.Id;
        if (!atMaxRating)
        {
            // Ranking up needs one point above the top of the current tier. For example, a
            // MaximumRating of 1499 gives 1500.
            var rankUpScore = rankTier != null ? rankTier.MaximumRating + 1 : 0;
            rankUpString = l10n("GUI_RANK_UP_AT_X");
            rankUpString = rankUpString.Replace("%x%", "<color=white>%x%</color>").Replace("%x%", rankUpScore.ToString());
        }
        // At the highest tier the text stays empty, which clears the label.
        rankUpNumLabel.SetText(rankUpString);
    }

    private void ShowRegularStats(EndGameData endGameData, RankedInformation rankedInfo)
    {
        //Win/Loss/Draw
        int practiceGamesPlayed = rankedInfo != null ? rankedInfo.PracticeGamesPlayed : 0;

        UserStatistics stats = GlobalServiceLocator.UserService.Statistics;
        // The same one-lower rule as in ranked, here applied to overall statistics, which always
        // get a "+1" label.
        int winCount = endGameData.GameResult == EndGameResult.Win ? stats.GamesWon - 1 : stats.GamesWon;
        int lossCount = endGameData.GameResult == EndGameResult.Loss ? stats.GamesLost - 1 : stats.GamesLost;
        int drawCount = endGameData.GameResult == EndGameResult.Draw ? stats.GamesDrawn - 1 : stats.GamesDrawn;
        winRegularNumLabel.SetText(winCount.ToString());
        lossRegularNumLabel.SetText(lossCount.ToString());
        drawRegularNumLabel.SetText(drawCount.ToString());

        // Progress toward ranked is capped at 50 games, so 73 games played shows "50/50". Practice
        // games are shown out of 10 and are not capped.
        int gamesTowardRanked = Mathf.Min(50, stats.GamesPlayed);
        gamesUntilRankedNumLabel.SetText(string.Format("{0}/{1}", gamesTowardRanked, 50));
        practiceGamesNumLabel.SetText(string.Format("{0}/{1}", practiceGamesPlayed, 10));

        //Win/Loss/Draw floating labels
        regularWinPlusOne.SetActive(endGameData.GameResult == EndGameResult.Win);
        regularLossPlusOne.SetActive(endGameData.GameResult == EndGameResult.Loss);
        regularDrawPlusOne.SetActive(endGameData.GameResult == EndGameResult.Draw);
    }

    private void Update() { }
}
