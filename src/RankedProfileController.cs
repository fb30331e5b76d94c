/*
 * Shows a player's ranked progress for the tab chosen in a row of toggles, where the index of the
 * tab that is on is cast to a PermissionLevel. Initialize reads Coven ownership, turns on the
 * first tab and renders; afterwards each toggle switched on plays a click sound and renders again.
 * ShowStats loads the RankedInformation for the tab's game mode id, then picks one view: an upsell
 * panel for Coven when it is locked, the ranked view (split into placement and rating details), or
 * regular pre-ranked progress. The ranked info and qualification fields keep state between
 * renders.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RankedProfileController : UIController
{
    /// <summary>
    /// Invoked just before the premium popup is created; the empty default lets Invoke run without
    /// a null check.
    /// </summary>
    public System.Action OnRequestCloseBurgerMenu = () => { };

    public TextMeshProUGUI subheaderText;
    public Toggle[] tabToggles;
    public GameObject rankedStatsPanel;
    public GameObject regularStatsPanel;
    public GameObject noCovenPanel;
    public GameObject offseasonPanel;
    public GameObject inRankedPanel;
    public GameObject inPlacementPanel;

    [Header("Regular Stats")]
    public TextMeshProUGUI gamesUntilRankedNumLabel;
    public TextMeshProUGUI practiceGamesNumLabel;

    [Header("Placement Stats")]
    public TextMeshProUGUI placementGamesPlayedNumLabel;

    [Header("Ranked Stats")]
    public TextMeshProUGUI winRankedNumLabel;
    public TextMeshProUGUI lossRankedNumLabel;
    public TextMeshProUGUI drawRankedNumLabel;
    public TextMeshProUGUI rankLabel;
    public TextMeshProUGUI seasonRatingNumLabel;
    public TextMeshProUGUI seasonHighLabel;
    public TextMeshProUGUI rankUpNumLabel;
    public Image rankImage;

    [Header("Web Premium Prefab")]
    public PremiumPopupController premiumPopupPrefab;

    private RankedInformation rankedInfo_;
    private bool ownsCoven_;
    /// <summary>
    /// Keeps its last value, since ShowStats recomputes it only when rankedInfo_ is non-null.
    /// </summary>
    private bool isRankedPlayQualified_;

    /// <summary>
    /// Game mode ids used as keys into UserService.RankedInfoMap.
    /// </summary>
    private const int CLASSIC_RANKED = 6;
    private const int COVEN_RANKED = 12;

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
		
		foreach( Toggle toggle in tabToggles )
        {
			// The listener fires on every change, but only a switch to on plays the sound and
			// renders.
			toggle.onValueChanged.AddListener((isOn) => 
			{
				if(isOn)
				{
					PlaySound("Sound/Common/ClickSound");
					ShowStats();
				}
			});
		}
    }

    void Update()
    {
    }

    public void Initialize()
    {
        ownsCoven_ = GlobalServiceLocator.UserService.AccountFlags.OwnsCoven;
        // Setting isOn to a value it already has fires no listener, so ShowStats is also called
        // directly.
        tabToggles[0].isOn = true;
        ShowStats();
    }

    public void HandleClickBuyCoven()
    {
        PlaySound("Sound/Common/ClickSound");
        // The popup is parented to the nearest Canvas above this object; with none, only a warning
        // is logged.
        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            OnRequestCloseBurgerMenu.Invoke();
            PremiumPopupController controller = this.CreatePrefab(premiumPopupPrefab, canvas.GetComponent<RectTransform>());
            controller.ShowPopup(false);
        }
        else
        {
            Debug.LogWarning("Unable to find target canvas to parent to premiumPopupPrefab.");
        }
    }

    private void ShowStats()
    {
        // Tab order must match PermissionLevel numbering, because the toggle index is cast
        // straight to the enum.
        PermissionLevel selectedPermissionLevel = GetSelectedPermissionLevel();
        switch (selectedPermissionLevel)
        {
            case PermissionLevel.Classic:
                rankedInfo_ = GetRankedInfo(CLASSIC_RANKED);
                break;
            case PermissionLevel.Coven:
                rankedInfo_ = GetRankedInfo(COVEN_RANKED);
                break;
            // Unspecified, from no tab being on, or any other level returns here and leaves the
            // panels untouched.
            default:
                Debug.LogWarningFormat("Unrecognized permission level: {0}", selectedPermissionLevel);
                return;
        }

        // The locked-Coven panel takes priority, and both stats panels are hidden before
        // returning.
        if(selectedPermissionLevel == PermissionLevel.Coven && ShouldShowMoreInfo())
        {
            rankedStatsPanel.SetActive(false);
            regularStatsPanel.SetActive(false);
            noCovenPanel.SetActive(true);
            return;
        }

        if (rankedInfo_ != null)
        {
            int gamesPlayed = GetStatistics().GamesPlayed;
            // Qualification uses overall games played from the user's statistics, cast to uint.
            isRankedPlayQualified_ = rankedInfo_.IsRankedPlayQualified((uint)gamesPlayed);
        }

        rankedStatsPanel.SetActive(isRankedPlayQualified_);
        regularStatsPanel.SetActive(!isRankedPlayQualified_);
        noCovenPanel.SetActive(false);

        if (isRankedPlayQualified_)
        {
            ShowRankedStats();
        }
        else
        {
            ShowRegularStats();
        }
    }

    private void ShowRankedStats()
    {
        // With no ranked info the regular view is shown instead, and its panel states are set
        // here.
        if(rankedInfo_ == null)
        {
            rankedStatsPanel.SetActive (false);
            regularStatsPanel.SetActive (true);
            ShowRegularStats();
            return;
        }

        offseasonPanel.SetActive(rankedInfo_.IsOffseason);

        winRankedNumLabel.SetText(rankedInfo_.SeasonWins.ToString());
        lossRankedNumLabel.SetText(rankedInfo_.SeasonLosses.ToString());
        drawRankedNumLabel.SetText(rankedInfo_.SeasonDraws.ToString());

        // A player who finished placement in this very game still sees the placement view.
        bool isInPlacement = rankedInfo_.InPlacementMatches() ||
                             rankedInfo_.FinishedPlacementMatchesThisGame();

        inRankedPanel.SetActive(!isInPlacement);
        inPlacementPanel.SetActive(isInPlacement);

        if (isInPlacement)
        {
            ShowPlacementStats();
        }
        else
        {
            ShowRankedStatsDetails();
        }
    }

    private void ShowPlacementStats()
    {
        subheaderText.SetText(l10n("GUI_RANKED_PROFILE_IN_PLACEMENT"));

        // For example, 3 played out of 5 required shows "3/5"; missing info gives "0/0".
        int placementGamesPlayed = rankedInfo_ != null ? rankedInfo_.RankedGamesPlayed() : 0;
        int placementGamesRequired = rankedInfo_ != null ? rankedInfo_.PlacementGamesRequired : 0;
        placementGamesPlayedNumLabel.SetText(string.Format("{0}/{1}", placementGamesPlayed, placementGamesRequired));
    }

    private void ShowRankedStatsDetails()
    {
        subheaderText.SetText(l10n("GUI_RANKED_PROFILE_RANKED"));

        int rating = rankedInfo_ != null ? rankedInfo_.SeasonRating : 0;
        int highRating = rankedInfo_ != null ? rankedInfo_.SeasonHighRating : 0;

        // The tier comes from the season high rating, not the current season rating.
        RatingTier tier = GlobalServiceLocator.GameRulesService.GetRatingTierForRating(highRating);

        string rankL10N = l10n("GUI_POST_GAME_LOBBY_RANK_X");
        string rankValueL10n = l10n("GUI_PARTY_PENDING");
        if( tier != null )
        {
            rankValueL10n = tier.Name;
        }
        // The placeholder is first wrapped in a white color tag and then filled, so "Rank %x%"
        // with tier name T becomes "Rank <color=white>T</color>".
        rankL10N = rankL10N.Replace("%x%", "<color=white>%x%</color>").Replace("%x%", rankValueL10n);
        rankLabel.SetText(rankL10N);
        if( tier != null )
        {
            string file = tier.Icon;
            if(file != string.Empty )
            {
                Debug.LogFormat("Attempting to load sprite {0}", file);
                // The sprite loads asynchronously, and rankImage is enabled only when it arrives.
                CreateSprite(file).Then(sprite =>
                {
                    rankImage.sprite = sprite;
                    rankImage.enabled = true;
                    rankImage.preserveAspect = true;

                });
            }
        }

        seasonRatingNumLabel.SetText(rating.ToString());

        string seasonHighL10N = l10n("GUI_SEASON_HIGH_X");
        string seasonHighValue = l10n("GUI_PARTY_PENDING");
        seasonHighValue = highRating.ToString();
        // Same wrap-then-fill pattern as the rank label, with the season high as the value.
        seasonHighL10N = seasonHighL10N.Replace("%x%", "<color=white>%x%</color>").Replace("%x%", seasonHighValue);
        seasonHighLabel.SetText(seasonHighL10N);

        string rankUpL10n = string.Empty;
        RatingTier highestRatingTier = GlobalServiceLocator.GameRulesService.GetHighestPossibleRatingTier();
        // At the top tier the rank-up label is set to an empty string.
        bool atTopTier = tier != null && tier.Id == highestRatingTier.Id;
        if (!atTopTier)
        {
            // For example, a tier whose maximum is 1499 shows "1500"; with no tier the target
            // shown is 0.
            int rankUpRating = tier != null ? tier.MaximumRating + 1 : 0;
            rankUpL10n = l10n("GUI_RANK_UP_AT_X");
            rankUpL10n = rankUpL10n.Replace("%x%", "<color=white>%x%</color>").Replace("%x%", rankUpRating.ToString());
        }
        rankUpNumLabel.SetText(rankUpL10n);
    }

    private void ShowRegularStats()
    {
        subheaderText.SetText(l10n("GUI_RANKED_PROFILE_REGULAR"));

        int practiceGamesPlayed = rankedInfo_ != null ? rankedInfo_.PracticeGamesPlayed : 0;
        int gamesPlayed = GetStatistics().GamesPlayed;
        const int maxGames = RankedInformation.RequiredGamesPlayed;
        // Games played are clamped to the requirement, so with a requirement of 50 and 60 played
        // the label reads "50/50"; practice games are not clamped.
        int gamesSoFar = Math.Min(maxGames, gamesPlayed);

        gamesUntilRankedNumLabel.SetText(string.Format("{0}/{1}", gamesSoFar, maxGames));

        const int maxPracticeGames = RankedInformation.RequiredPracticeGames;
        practiceGamesNumLabel.SetText(string.Format("{0}/{1}", practiceGamesPlayed, maxPracticeGames));
    }

    private PermissionLevel GetSelectedPermissionLevel()
    {
        for (int i = 0; i < tabToggles.Length; ++i)
        {
            if (tabToggles[i].isOn)
            {
                return (PermissionLevel)i;
            }
        }
        return PermissionLevel.Unspecified;
    }

    private bool ShouldShowMoreInfo()
    {
        if(GetSelectedPermissionLevel() != PermissionLevel.Coven)
        {
            return false;
        }

        // Either server flag 0 or owning Coven is enough to hide the upsell.
        bool isCovenUnlocked = GlobalServiceLocator.UserService.ServerFlags.CheckFlag(0);
        if( isCovenUnlocked )
        {
            return false;
        }

        if(ownsCoven_ )
        {
            return false;
        }

        return true;
    }

    private RankedInformation GetRankedInfo(int GameModeId)
    {
        // Assigns rankedInfo_ as well as returning it.
        return rankedInfo_ = GlobalServiceLocator.UserService.RankedInfoMap[GameModeId];
    }

    private UserStatistics GetStatistics()
    {
        return GlobalServiceLocator.UserService.Statistics;
    }
}
