/*
 * Runs the game mode selection page. When shown, it rebuilds the game type list for the current
 * brand (Classic or Coven), subscribes to four user-service change events that each trigger the
 * same rebuild, and selects the first type. When hidden or destroyed it unsubscribes. Picking a
 * type clears the chosen mode, and a mode picked inside a list item arrives through
 * OnGameModeSelected; SetButtons then decides which buttons are visible and enabled, and the
 * description panel fills in, including ranked progress messages. Every frame, Update spins an
 * arrow image and counts down the first-win bonus label, and Play hands the selected mode to the
 * friend and lobby services.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BMG;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameModeSelectViewController : HomeViewController
{
    /// <summary>
    /// Its OnSelectionChanged drives OnGameTypeSelected, and each item it holds is a
    /// GameTypeListItem wired up by InitializeGameTypesList.
    /// </summary>
    public GameTypeListController GameTypeList;
    public Image BackgroundImage;
    public Image BackgroundWinOfTheDayPanel;
    public Image BackgroundSwitchModesPanel;
    /// <summary>
    /// InitializeUI puts these on BackgroundImage and the page title according to the current
    /// brand.
    /// </summary>
    public Sprite BackgroundImageClassic;
    public Sprite BackgroundImageCoven;
    public TMP_ColorGradient ClassicFontGradient;
    public TMP_ColorGradient CovenFontGradient;

    [Header("Buttons")]
    public Button ButtonCreateParty;
    public Button ButtonPlaySolo;
    public Button ButtonRules;
    public Button ButtonShowMoreInfo;

    [Header("Labels")]
    public TextMeshProUGUI ButtonCreatePartyLabel;
    public TextMeshProUGUI ButtonPlaySoloLabel;
    public TextMeshProUGUI ButtonShowMoreInfoLabel;
    public TextMeshProUGUI LabelPageTitle;
    public TextMeshProUGUI LabelFirstWinOfTheDay;
    public TextMeshProUGUI LabelGameTypeDescTitle;
    public TextMeshProUGUI LabelGameModeDescTitle;
    public TextMeshProUGUI LabelGameModeSummary;
    public TextMeshProUGUI LabelMessage1;
    public TextMeshProUGUI LabelMessage2;
    public TextMeshProUGUI LabelSwitchModes;

    [Header("Premium Prefab")]
    public PremiumPopupController premiumPopupPrefab;

    [Header("Other")]
    public GameObject PanelMessage1;
    public GameObject PanelMessage2;
    public RectTransform SpinningImageRect;
    public TintController Tinter;

    /// <summary>
    /// selectedType_ is only ever overwritten and never reset, so an empty list selection keeps the
    /// last type. selectedMode_ goes back to null each time a type is picked, and SetButtons,
    /// IsRankedMode and HandleClickPlay all read it.
    /// </summary>
    private GameType selectedType_;
    private GameMode selectedMode_;

    /// <summary>
    /// Cached Coven ownership, refreshed on each page rebuild and in SetButtons.
    /// HandleOnAccountFlagChanged compares new flags against it, and ShouldShowMoreInfo reads it.
    /// </summary>
    private bool ownsCoven_;

    /// <summary>
    /// Time at which the current three-second spin cycle ends; starting at 0 means the first frame
    /// opens a new cycle.
    /// </summary>
    private float tCycle;

    /// <summary>
    /// Seeded from the user service each time the page is shown and lowered by Time.deltaTime every
    /// frame. It can drop below zero, which the label treats as available.
    /// </summary>
    private float secondsUntilBonusAvailable_;

    /// <summary>
    /// These two localized strings are looked up once in Start and reused by every refresh of the
    /// first-win label.
    /// </summary>
    private string firstWinAvailableText_;

    private string firstWinAvailableInXText_;

    /// <summary>
    /// Waits until the services are initialized before preloading the click sound and looking up
    /// the localized first-win strings.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        this.PreloadSounds(new string[] { "Sound/Common/ClickSound" });

        firstWinAvailableText_ = l10n("GUI_FIRST_WIN_BONUS_AVAILABLE");

        firstWinAvailableInXText_ = l10n("GUI_FIRST_WIN_BONUS_AVAILABLE_IN");
    }

    void Update()
    {
        SpinButtonArrows();

        // At 60 frames per second each frame removes about 0.0167, so 90 seconds becomes about 89
        // after 60 frames.
        secondsUntilBonusAvailable_ -= Time.deltaTime;

        UpdateDailyFirstWinBonusTime();
    }

    public GameType SelectedType
    {
        get { return selectedType_; }
    }

    public GameMode SelectedMode
    {
        get { return selectedMode_; }
    }

    public override void SetActive(bool show)
    {
        // Was causing weird artifact of color not resetting to brand's default color, so place before set active page:
        if (show == false)
        {
            Tinter.ResetTempTintColors();
        }

        base.SetActive(show);

        if (show)
        {
            this.InitializeGameModeSelectPage();

            // Each of these four events rebuilds the page. RemoveListeners removes them again on
            // hide and in OnDestroy.
            GlobalServiceLocator.UserService.OnBrandChanged += this.HandleOnBrandChanged;

            GlobalServiceLocator.UserService.OnAccountFlagsChanged += this.HandleOnAccountFlagChanged;

            GlobalServiceLocator.UserService.OnServerFlagChanged += this.HandleOnServerFlagChanged;

            GlobalServiceLocator.UserService.OnActiveGameModesChanged += this.HandleOnActiveGameModesChanged;

            // Resets the countdown from the service and refreshes the label at once, rather than
            // waiting for the next Update.
            secondsUntilBonusAvailable_ = GlobalServiceLocator.UserService.DailyBonusWinTimeRemaining;
            UpdateDailyFirstWinBonusTime();
        }
        else
        {
            RemoveListeners();
        }
    }

    /// <summary>
    /// Drops the four subscriptions so the user service stops calling into a destroyed object.
    /// Removing a delegate that is not subscribed does nothing, so this also works after a hide has
    /// already removed them.
    /// </summary>
    private void OnDestroy()
    {
        RemoveListeners();
    }

    private void RemoveListeners()
    {
        GlobalServiceLocator.UserService.OnBrandChanged -= this.HandleOnBrandChanged;

        GlobalServiceLocator.UserService.OnAccountFlagsChanged -= this.HandleOnAccountFlagChanged;

        GlobalServiceLocator.UserService.OnServerFlagChanged -= this.HandleOnServerFlagChanged;

        GlobalServiceLocator.UserService.OnActiveGameModesChanged -= this.HandleOnActiveGameModesChanged;
    }

    private void InitializeGameModeSelectPage()
    {
        // Detaching here and attaching again after InitializeUI leaves exactly one subscription
        // across repeated rebuilds on brand, flag or mode-list changes. The handler is in place
        // before SelectItem(0) makes the default selection.
        GameTypeList.OnSelectionChanged -= OnGameTypeSelected;

        // Check if owns coven:
        ownsCoven_ = GlobalServiceLocator.UserService.AccountFlags.OwnsCoven;

        // Set Classic/Coven list items:
        InitializeUI();

        GameTypeList.OnSelectionChanged += OnGameTypeSelected;

        // Default game type is first available one
        GameTypeList.SelectItem(0);
    }

    private void InitializeGameTypesList()
    {
        // Clearing first means a rebuild replaces every item instead of appending to the old ones.
        GameTypeList.Clear();

        foreach (var type in GlobalServiceLocator.GameRulesService.GetGameRules().GameTypes)
        {
            Debug.LogFormat("Adding game type {0} to list.", type.Name);
            // The cast assumes the list creates GameTypeListItem instances and throws otherwise.
            // Each item gets the current brand, which it uses to filter its modes and color its
            // label, and its mode clicks are forwarded to OnGameModeSelected.
            var item = (GameTypeListItem)GameTypeList.AddItem(type);
            item.Brand = GlobalServiceLocator.UserService.CurrentBrand;

            item.OnGameModeSelected += this.OnGameModeSelected;
        }
    }

    private void HandleOnBrandChanged(PermissionLevel obj)
    {
        // The new brand value is not used; the rebuild reads CurrentBrand itself.
        this.InitializeGameModeSelectPage();
    }

    private void HandleOnAccountFlagChanged(UserAccountFlags flags)
    {
        // Null flags are ignored. The page is rebuilt only when Coven ownership differs from the
        // cached ownsCoven_, so unrelated flag changes keep the current selection.
        if (flags == null)
        {
            return;
        }

        if (flags.OwnsCoven != ownsCoven_)
        {
            // Update list to show Premium modes / locked
            this.InitializeGameModeSelectPage();
        }
    }

    private void HandleOnServerFlagChanged(int index, bool flag)
    {
        // Flag 0 is the same server flag that ShouldShowMoreInfo checks. Only its becoming set
        // rebuilds the page; its being cleared does not.
        if (index == 0 && flag)
        {
            // Update list to show Premium modes / locked
            this.InitializeGameModeSelectPage();
        }
    }

    private void HandleOnActiveGameModesChanged()
    {
        // Update list to show Premium modes / locked
        this.InitializeGameModeSelectPage();
    }

    public void OnGameTypeSelected()
    {
        // Only the first selected type is used: the loop assigns it and breaks. With an empty
        // selection the mode is still cleared and the buttons recomputed, but selectedType_ keeps
        // its old value, so UpdateDescriptionsByType shows the previous type's text.
        List<GameType> selectionData = GameTypeList.GetSelectionData();

        if (selectionData.Count == 0)
        {
            selectedMode_ = null;
            this.SetButtons();
            this.UpdateDescriptionsByType();
        }
        else
        {
            foreach (var data in selectionData)
            {
                selectedType_ = data;

                selectedMode_ = null;
                this.SetButtons();
                this.UpdateDescriptionsByType();
                break;
            }
        }
    }

    public void OnGameModeSelected(GameMode data)
    {
        // A null mode is ignored, so the current selection and buttons stay as they were. The
        // buttons are refreshed before the descriptions.
        if (data == null)
        {
            return;
        }

        selectedMode_ = data;

        this.SetButtons();
        this.UpdateDescriptionsByMode();
    }


    //
    // Button handlers
    //

    public void HandleClickToggleBrand()
    {
        this.PlaySound("Sound/Common/ClickSound");

        // Only flips between the two brands and does nothing else here. Any other value is logged
        // and left unchanged.
        switch (GlobalServiceLocator.UserService.CurrentBrand)
        {
        case PermissionLevel.Classic:
            GlobalServiceLocator.UserService.CurrentBrand = PermissionLevel.Coven;
            break;
        case PermissionLevel.Coven:
            GlobalServiceLocator.UserService.CurrentBrand = PermissionLevel.Classic;
            break;
        default:
            UnityEngine.Debug.LogWarningFormat("Current PermissionLevel (Brand) is invalid: {0}", GlobalServiceLocator.UserService.CurrentBrand);
            return;
        }
    }

    public void HandleClickMoreInfo()
    {
        this.PlaySound("Sound/Common/ClickSound");

        // The popup is parented to the RectTransform of the nearest Canvas up the hierarchy;
        // without one, only a warning is logged.
        var localCanvas = GetComponentInParent<Canvas>();
        if (localCanvas != null)
        {
            this.CreatePrefab(premiumPopupPrefab, localCanvas.GetComponent<RectTransform>())
                .ShowPopup();
        }
        else
        {
            Debug.LogWarning("Unable to find target canvas to parent to premiumPopupPrefab.");
        }
    }

    public void HandleClickPlay()
    {
        this.PlaySound("Sound/Common/ClickSound");

        Debug.Log("User clicked Play Solo!");

        // The friend service is given the mode before JoinGame is called with its id. With no mode
        // selected, a self-closing error dialog appears instead. For ranked modes this same button
        // carries the join-queue label.
        if (selectedMode_ != null)
        {
            GlobalServiceLocator.FriendService.GameMode = selectedMode_;
            GlobalServiceLocator.LobbyService.JoinGame(selectedMode_.Id);
        }
        else
        {
            ShowDialog(
                    l10n("GUI_INVALID_SELECTION_SHORT"),
                    l10n("GUI_SELECT_GAME_MODE"),
                    DialogDetails.IconType.ERROR,
                    DialogDetails.Preset.OK).AutoClose();
        }
    }

    /// <summary>
    /// Qualification is computed only for ranked modes, from the mode's entry in RankedInfoMap and
    /// the total games played; a null entry leaves it false. The brand then picks the layout. In
    /// Coven, a user who should see More Info gets only that button, and Play, Party and Rules are
    /// hidden. In both brands Party is hidden for ranked modes, and Play is enabled only when a
    /// mode is selected and, for ranked modes, the user is qualified. Example: Classic with a
    /// ranked mode and no qualification gives a visible but greyed Play button and no Party button.
    /// </summary>
    private void SetButtons()
    {
        var brand = GlobalServiceLocator.UserService.CurrentBrand;

        // Re-check if owns coven:
        ownsCoven_ = GlobalServiceLocator.UserService.AccountFlags.OwnsCoven;

        bool qualified = false;

        if (IsRankedMode())
        {
            RankedInformation rankedInfo = GlobalServiceLocator.UserService.RankedInfoMap[selectedMode_.Id];
            if (rankedInfo != null)
            {
                int gamesPlayed = GlobalServiceLocator.UserService.Statistics.GamesPlayed;

                qualified = rankedInfo.IsRankedPlayQualified((uint)gamesPlayed);
            }
        }

        switch (brand)
        {
            case PermissionLevel.Coven:
                // showMoreInfo depends on ownsCoven_, which was refreshed just above.
                bool showMoreInfo = ShouldShowMoreInfo();

                ButtonPlaySolo.gameObject.SetActive(!showMoreInfo);
                ButtonCreateParty.gameObject.SetActive(!showMoreInfo && !IsRankedMode());
                ButtonRules.gameObject.SetActive(!showMoreInfo);
                ButtonShowMoreInfo.gameObject.SetActive(showMoreInfo);

                // Coven buttons should be lit up white
                bool enableCreatePartyCoven = false;
                if (IsRankedMode())
                {
                    enableCreatePartyCoven = qualified && !showMoreInfo && selectedMode_ != null;
                }
                else
                {
                    enableCreatePartyCoven = selectedMode_ != null && !showMoreInfo;
                }
                
                this.EnableButton(ButtonPlaySolo, ButtonPlaySoloLabel, enableCreatePartyCoven);
                this.EnableButton(ButtonCreateParty, ButtonCreatePartyLabel, !IsRankedMode() && selectedMode_ != null && !showMoreInfo);

                this.Tinter.UpdateTintColors();

                break;
            case PermissionLevel.Classic:
                ButtonPlaySolo.gameObject.SetActive(true);
                ButtonCreateParty.gameObject.SetActive(!IsRankedMode());
                ButtonRules.gameObject.SetActive(true);
                ButtonShowMoreInfo.gameObject.SetActive(false);

                bool enableCreatePartyClassic = false;
                if (IsRankedMode())
                {
                    enableCreatePartyClassic = qualified && selectedMode_ != null;
                }
                else
                {
                    enableCreatePartyClassic = selectedMode_ != null;
                }

                this.EnableButton(ButtonPlaySolo, ButtonPlaySoloLabel, enableCreatePartyClassic);
                this.EnableButton(ButtonCreateParty, ButtonCreatePartyLabel, !IsRankedMode() && selectedMode_ != null);

                // Only the Classic branch sets the Rules button interactable.
                ButtonRules.interactable = true;

                this.Tinter.UpdateTintColors();

                break;
            default:
                // An unknown brand changes no buttons and is only logged.
                UnityEngine.Debug.LogWarningFormat("Unknown brand {0} in SetButtons()", brand);
                break;
        }
    }

    /// <summary>
    /// A disabled button stays visible but cannot be clicked, and its label turns grey.
    /// </summary>
    private void EnableButton(Button button, TextMeshProUGUI text, bool enable)
    {
        button.interactable = enable;

        text.color = enable ? Color.white : Color.grey;
    }

    /// <summary>
    /// Each cycle lasts three seconds, and the image turns only while one second or less remains,
    /// at -360 degrees per second about z, which is one full turn per cycle. Example: at t = 10 the
    /// cycle end becomes 13. Nothing moves until t = 12, the image turns from 12 to 13, and the
    /// first frame past 13 starts a new cycle ending at about 16.
    /// </summary>
    void SpinButtonArrows()
    {
        float speed;
        float t;

        t = Time.time;
        if (t > tCycle) tCycle = t + 3;
        if ((tCycle - t) <= 1)
        {
            speed = (-360f) * Time.deltaTime;
            SpinningImageRect.Rotate(0f, 0f, speed);
        }
    }

    private void InitializeUI()
    {
        // The list is rebuilt before the brand visuals are set. The descriptions below still use
        // the previously selected type, because the new default selection happens later in
        // InitializeGameModeSelectPage.
        InitializeGameTypesList();

        switch (GlobalServiceLocator.UserService.CurrentBrand)
        {
        case PermissionLevel.Classic:
            LabelPageTitle.SetText(l10n("GUI_LIST_CLASSIC_HEADER"));
            LabelPageTitle.colorGradientPreset = ClassicFontGradient;
            BackgroundImage.sprite = BackgroundImageClassic;
            break;
        case PermissionLevel.Coven:
            LabelPageTitle.SetText(l10n("GUI_LIST_COVEN_HEADER"));
            LabelPageTitle.colorGradientPreset = CovenFontGradient;
            BackgroundImage.sprite = BackgroundImageCoven;
            break;
        // An unknown brand keeps the previous title, gradient and background.
        default:
            UnityEngine.Debug.LogWarningFormat("Current PermissionLevel (Brand) is invalid: {0}", GlobalServiceLocator.UserService.CurrentBrand);
            break;
        }

        this.UpdateDescriptionsByType();
        this.UpdateSwitchModesText();
        this.UpdateButtonLabels();

        LabelGameTypeDescTitle.color = Tinter.GetBrandTextColor();
    }

    /// <summary>
    /// Does nothing until a type has been picked. Otherwise it shows the type's name and summary,
    /// sets the mode title to the localized none text, and hides the ranked message panels.
    /// </summary>
    private void UpdateDescriptionsByType()
    {
        if (selectedType_ != null)
        {
            LabelGameTypeDescTitle.SetText(selectedType_.Name);
            LabelGameModeDescTitle.SetText(l10n("GUI_MODE_NONE"));
            LabelGameModeSummary.SetText(selectedType_.Summary);

            ClearAndHideExtraMessages();
        }
    }

    private void UpdateDescriptionsByMode()
    {
        if (selectedMode_ != null)
        {
            string title = selectedMode_.Label;

            LabelGameModeDescTitle.SetText(title);
            LabelGameModeSummary.SetText(selectedMode_.Summary);

            // UpdateButtonLabels also rewrites the mode title. It must run before the offseason
            // suffix below is added, or that suffix would be overwritten.
            UpdateButtonLabels();

            // A ranked mode with ranked info shows one of three message pairs: placement progress,
            // season rating and high, or the unlock requirements. A ranked mode without ranked
            // info leaves the message labels and panels as they were.
            if (IsRankedMode())
            {
                RankedInformation rankedInfo = GlobalServiceLocator.UserService.RankedInfoMap[selectedMode_.Id];
                if (rankedInfo != null)
                {
                    int gamesPlayed = GlobalServiceLocator.UserService.Statistics.GamesPlayed;
                    int placementGamesRequired = rankedInfo.PlacementGamesRequired;
                    int practiceGames = rankedInfo.PracticeGamesPlayed;
                    int rankedGames = rankedInfo.RankedGamesPlayed();

                    bool qualified = rankedInfo.IsRankedPlayQualified((uint)gamesPlayed);

                    if (qualified)
                    {
                        if (rankedInfo.InPlacementMatches())
                        {
                            // Example: 3 ranked games out of 10 required turns %x% into 3 and %y%
                            // into 10 wrapped in a yellow color tag.
                            string placement = l10n("GUI_GAME_MODE_PLACEMENT_GAMES_PLAYED")
                                .Replace("%x%", rankedGames.ToString())
                                .Replace("%y%", string.Format("<color=#FFF200>{0}</color>", placementGamesRequired));
                            LabelMessage1.SetText(string.Empty);
                            LabelMessage2.SetText(placement);
                        }
                        else
                        {
                            // In season - show season and season high
                            string season = l10n("GUI_SEASON_RATING") + string.Format(": {0}", rankedInfo.SeasonRating);
                            string high = l10n("GUI_SEASON_HIGH_X")
                                .Replace("%x%", rankedInfo.SeasonHighRating.ToString());
                            LabelMessage1.SetText(season);
                            LabelMessage2.SetText(high);
                        }
                    }
                    else
                    {
                        // Game not unlocked, inform player of what they need to play, etc
                        int gamesPlayedForCap = Math.Min(50, gamesPlayed);
                        // Both counts are capped at their targets, 50 games and 10 practice games,
                        // so progress never reads past full. For 72 games played and 4 practice
                        // games, the placeholders become 50 with a yellow /50 and 4 with a yellow
                        // /10.
                        int practiceGamesForCap = Math.Min(10, practiceGames);
                        string backing = l10n("GUI_RANKED_GAMES_PLAYED")
                            .Replace("%xOfy%", string.Format("{0}<color=#FFFF00>/{1}</color>", gamesPlayedForCap, 50));
                        string backingPractice = l10n("GUI_RANKED_PRACTICE_GAMES_PLAYED")
                            .Replace("%xOfy%", string.Format("{0}<color=#FFFF00>/{1}</color>", practiceGamesForCap, 10));
                        LabelMessage1.SetText(backing);
                        LabelMessage2.SetText(backingPractice);
                    }

                    // Both panels are shown in all three ranked cases.
                    PanelMessage1.SetActive(true);
                    PanelMessage2.SetActive(true);

                    if (rankedInfo.IsOffseason)
                    {
                        // Appends the localized offseason word in red after the mode title.
                        LabelGameModeDescTitle.SetText(string.Format("{0} <color=red>({1})</color>", title, l10n("GUI_OFFSEASON")));
                    }
                }
            }

            else
            {
                ClearAndHideExtraMessages();
            }
        }
    }

    /// <summary>
    /// The label names the brand that HandleClickToggleBrand would switch to.
    /// </summary>
    private void UpdateSwitchModesText()
    {
        switch (GlobalServiceLocator.UserService.CurrentBrand)
        {
            case PermissionLevel.Classic:
                LabelSwitchModes.SetText(l10n("GUI_SWITCH_TO_COVEN"));
                break;
            case PermissionLevel.Coven:
                LabelSwitchModes.SetText(l10n("GUI_SWITCH_TO_CLASSIC"));
                break;
            default:
                UnityEngine.Debug.LogWarningFormat("Current PermissionLevel (Brand) is invalid: {0}", GlobalServiceLocator.UserService.CurrentBrand);
                break;
        }
    }

    /// <summary>
    /// Besides the Play label, this also writes the selected mode's title and summary. A ranked
    /// mode gets the join-queue label and returns early; no mode, or a non-ranked mode, gets the
    /// play-solo label.
    /// </summary>
    private void UpdateButtonLabels()
    {
        if (selectedMode_ != null)
        {
            string title = selectedMode_.Label;

            LabelGameModeDescTitle.SetText(title);
            LabelGameModeSummary.SetText(selectedMode_.Summary);

            if (IsRankedMode())
            {
                this.ButtonPlaySoloLabel.text = l10n("GUI_JOIN_QUEUE");
                return;
            }
        }

        this.ButtonPlaySoloLabel.text = l10n("GUI_PLAY_SOLO");
    }

    /// <summary>
    /// True only when a mode is selected, its Flags is non-null, and Flags.Contains("RankedPlay")
    /// holds; every other case is false.
    /// </summary>
    private bool IsRankedMode()
    {
        bool modeSelected = selectedMode_ != null;

        bool flagIsAssigned = false;

        if (modeSelected && selectedMode_.Flags != null)
        {
            flagIsAssigned = selectedMode_.Flags.Contains("RankedPlay");
        }

        return flagIsAssigned;
    }

    /// <summary>
    /// Keeps ranked messages from lingering after a switch to a type or to a non-ranked mode.
    /// </summary>
    private void ClearAndHideExtraMessages()
    {
        LabelMessage1.SetText(string.Empty);
        LabelMessage2.SetText(string.Empty);

        PanelMessage1.SetActive(false);
        PanelMessage2.SetActive(false);
    }

    private void UpdateDailyFirstWinBonusTime()
    {
        string displayText = string.Empty;

        // Convert.ToInt32 rounds to the nearest integer, with halves going to even. So 0.4 seconds
        // counts as 0 and shows the available text, while 0.6 counts as 1 and shows the
        // available-in text followed by the time for 1 second. The prefix and the time string are
        // joined with no separator.
        if (Convert.ToInt32(secondsUntilBonusAvailable_) <= 0)
        {
            displayText = this.firstWinAvailableText_;
        }
        else
        {
            string timeString = TimeUtils.ConvertToHMS(Convert.ToInt32(secondsUntilBonusAvailable_), false);
            displayText = string.Format("{0}{1}", this.firstWinAvailableInXText_, timeString);
        }

        LabelFirstWinOfTheDay.SetText(displayText);
    }

    /// <summary>
    /// True only when the brand is Coven, server flag 0 is not set and the cached ownsCoven_ is
    /// false. If any one of these fails, it returns false.
    /// </summary>
    private bool ShouldShowMoreInfo()
    {
        if (GlobalServiceLocator.UserService.CurrentBrand != PermissionLevel.Coven)
        {
            return false;
        }

        if (GlobalServiceLocator.UserService.ServerFlags.CheckFlag(0))
        {
            return false;
        }

        if (ownsCoven_)
        {
            return false;
        }

        return true;
    }
}
