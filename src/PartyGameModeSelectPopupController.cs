/*
 * Popup where the player picks a game type and then a game mode, with OK enabled only when the
 * choice is allowed for the current brand. Show reads the brand and Coven ownership from the user
 * service, then rebuilds the type list through InitializeUI and preselects the type and mode
 * passed in. Selection events from the type list and its items update selectedGameMode_ and then
 * call SetButtons. SetButtons decides OK from ranked qualification and, under Coven, from
 * ShouldShowMoreInfo. OK and Cancel report 1 or 2 through OnButtonActivated, which AutoClose can
 * turn into closing the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Collections;

public class PartyGameModeSelectPopupController : UIController
{
    public GameTypeListController GameTypeList;

    public TextMeshProUGUI LabelPageTitle;
    public TextMeshProUGUI LabelPopupTitle;

    public Button ButtonOK;
    public Button ButtonCancel;

    public TextMeshProUGUI ButtonOKText;
    public TextMeshProUGUI ButtonCancelText;

    public TMP_ColorGradient ClassicFontGradient;
    public TMP_ColorGradient CovenFontGradient;

    public GameObject SwitchToClassicPanel;

    public RectTransform SpinningImageRect;

    public TintController Tinter;

    /// <summary>
    /// Starts as an empty delegate so the click handlers can invoke it with no subscribers;
    /// receives 1 for OK and 2 for Cancel.
    /// </summary>
    public System.Action<int> OnButtonActivated = delegate (int a) { };

    private PermissionLevel brand_;
    private GameType selectedGameType_;
    private GameMode selectedGameMode_;
    /// <summary>
    /// Holds the mode passed to Show only until InitializeGameModesList has used it to select a
    /// button, then set to null so later rebuilds do not reselect it.
    /// </summary>
    private GameMode initialSelectedMode_;
    private bool ownsCoven_;
    /// <summary>
    /// End time of the current arrow-spin cycle in Time.time seconds; 0 makes the first spin call
    /// start a new cycle.
    /// </summary>
    private float tCycle = 0;

    // Use this for initialization
    public IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        PreloadSounds(new string[] { "Sound/Common/ClickSound" });
    }

    void Update()
    {
        // Arrows animate only while the brand is Coven, so switching to Classic stops them.
        if (brand_ == PermissionLevel.Coven)
            SpinButtonArrows();
    }

    public PermissionLevel SelectedBrand
    {
        get
        {
            return brand_;
        }
    }

    public GameType SelectedGameType
    {
        get
        {
            return selectedGameType_;
        }
    }

    public GameMode SelectedGameMode
    {
        get
        {
            return selectedGameMode_;
        }
    }

    public PartyGameModeSelectPopupController Show(GameMode gameMode)
    {
        brand_ = GlobalServiceLocator.UserService.CurrentBrand;

		selectedGameMode_ = gameMode;
		initialSelectedMode_ = gameMode;
        
		gameObject.SetActive(true);

		// Clears runtime onClick listeners left on the OK and Cancel buttons before the UI is
		// rebuilt.
		RemoveListeners();

        // Must be read before InitializeUI, because ShouldShowMoreInfo uses it to decide whether
        // the switch-to-Classic panel shows.
        ownsCoven_ = GlobalServiceLocator.UserService.AccountFlags.OwnsCoven;

		InitializeUI();

        // Subscribed after InitializeUI, so a selection change raised while the list is built does
        // not reach OnGameTypeSelected, which would clear selectedGameMode_.
        GameTypeList.OnSelectionChanged += OnGameTypeSelected;

        return this;
    }

    private void InitializeUI()
    {
        InitializeGameModesList();

        switch (brand_)
        {
            case PermissionLevel.Classic:
                LabelPageTitle.colorGradientPreset = ClassicFontGradient;
                LabelPopupTitle.colorGradientPreset = ClassicFontGradient;
                SwitchToClassicPanel.SetActive(false);
                Tinter.UpdateTintColors(brand_, gameObject);
                break;

            case PermissionLevel.Coven:
                LabelPageTitle.colorGradientPreset = CovenFontGradient;
                LabelPopupTitle.colorGradientPreset = CovenFontGradient;
                // The switch-to-Classic panel appears only when ShouldShowMoreInfo reports the
                // player cannot use Coven.
                SwitchToClassicPanel.SetActive(ShouldShowMoreInfo() == false);
                Tinter.UpdateTintColors(brand_, gameObject);
                break;

            default:
                Debug.LogWarningFormat("Current PermissionLevel (Brand) is invalid: {0}", brand_);
                break;
        }
    }

    private void InitializeGameModesList()
    {
        GameTypeList.Clear();

        foreach (GameType gameType in GlobalServiceLocator.GameRulesService.GetGameRules().GameTypes)
        {
            Debug.LogFormat("Adding game type {0} to list.", gameType.Name);

            GameTypeListItem listItem = GameTypeList.AddItem(gameType) as GameTypeListItem;
            listItem.Brand = brand_;
            listItem.OnGameModeSelected += OnGameModeSelected;

            // The type containing the requested mode becomes the selected type. When a mode was
            // passed to Show, the child item with the same Id has its button selected and the mode
            // applied through OnGameModeSelected.
            if (listItem.Data.GameModes.Contains(selectedGameMode_))
            {
                selectedGameType_ = listItem.Data;
                GameTypeList.SelectItem(listItem.Index);

                if (initialSelectedMode_ != null)
                {
                    GameModeListItem[] gameModeListItems = listItem.GetComponentsInChildren<GameModeListItem>();

                    for (int i = 0; i < gameModeListItems.Length; i++)
                    {
                        if (gameModeListItems[i].Data.Id == initialSelectedMode_.Id)
                        {
                            if (gameModeListItems[i].button != null)
                            {
                                gameModeListItems[i].button.Select();
                                OnGameModeSelected(initialSelectedMode_);
                            }
                        }
                    }

                    initialSelectedMode_ = null;
                }
            }
        }
    }

    public void OnGameTypeSelected()
    {
        List<GameType> gameTypes = GameTypeList.GetSelectionData();

        // With nothing selected, the previous type and its name stay and the mode is cleared,
        // which disables OK.
        if (gameTypes.Count == 0)
        {
            selectedGameMode_ = null;
            LabelPageTitle.SetText(selectedGameType_.Name);
            SetButtons();
            return;
        }

        // Only the first selected type is used; the loop breaks after one pass.
        foreach (GameType gameType in gameTypes)
        {
            selectedGameType_ = gameType;
            selectedGameMode_ = null;
            LabelPageTitle.SetText(selectedGameType_.Name);
            SetButtons();
            break;
        }
    }

    public void OnGameModeSelected(GameMode data)
    {
        // Null selections are ignored, so the current mode and title stay.
        if (data == null)
        {
            return;
        }

        selectedGameMode_ = data;

        LabelPageTitle.SetText(selectedGameMode_.Label);

        SetButtons();
    }

    private void SetButtons()
    {
        ownsCoven_ = GlobalServiceLocator.UserService.AccountFlags.OwnsCoven;
		bool isValid = false;

		// isValid stays false unless the mode is ranked, the user service has ranked info for its
		// Id, and the player's games-played count qualifies.
		if(IsRankedMode() == true)
		{
            RankedInformation ranking = GlobalServiceLocator.UserService.RankedInfoMap[selectedGameMode_.Id];

			if(ranking != null)
			{
				int numGamesPlayed = GlobalServiceLocator.UserService.Statistics.GamesPlayed;
				isValid = ranking.IsRankedPlayQualified((uint)numGamesPlayed);
			}
		}

        switch (brand_)
        {
            case PermissionLevel.Coven:
                bool shouldShowMoreInfo = ShouldShowMoreInfo();
				bool validToStart = false;

				if(IsRankedMode() == true)
				{
					// Under Coven, OK also needs ShouldShowMoreInfo to be false. For example, a
					// player without Coven and with server flag 0 unset never gets OK, ranked or
					// not.
					validToStart = isValid && shouldShowMoreInfo == false && selectedGameMode_ != null;
				}
				else
				{
					validToStart = selectedGameMode_ != null && shouldShowMoreInfo == false;
				}

                EnableButton(ButtonOK, ButtonOKText, validToStart == true);
				// Cancel is always re-enabled here, which undoes DisableButtons after a new
				// selection.
				EnableButton(ButtonCancel, ButtonCancelText, true);
                Tinter.UpdateTintColors(brand_, gameObject);
                break;

            case PermissionLevel.Classic:
				bool classicValidToStart = false;

                if(IsRankedMode() == true)
                {
					classicValidToStart = isValid && selectedGameMode_ != null;
                }
                else
				{
					classicValidToStart = selectedGameMode_ != null;
                }

				EnableButton(ButtonOK, ButtonOKText, classicValidToStart == true);
				EnableButton(ButtonCancel, ButtonCancelText, true);
                Tinter.UpdateTintColors(brand_, gameObject);
                break;

            default:
                Debug.LogWarningFormat("Unknown brand {0} in SetButtons()", brand_);
                break;
        }
    }

    public void HandleButtonOkayClicked()
    {
        PlaySound("Sound/Common/ClickSound");
        // OK is disabled before the event fires, so a second click cannot report 1 again; Cancel
        // leaves the buttons enabled.
        DisableButtons();
        OnButtonActivated.Invoke(1);
    }

    public void HandleButtonCancelClicked()
    {
        PlaySound("Sound/Common/ClickSound");
        OnButtonActivated.Invoke(2);
    }

    public void HandleButtonSwitchToClassicClicked()
    {
        PlaySound("Sound/Common/ClickSound");
        // Switches only this popup's local brand, not the user service's. The list is rebuilt with
        // Classic items and no mode, so OK starts disabled.
        brand_ = PermissionLevel.Classic;
        selectedGameMode_ = null;
        InitializeUI();
    }

    private void DisableButtons()
    {
        EnableButton(ButtonOK, ButtonOKText, false);
        EnableButton(ButtonCancel, ButtonCancelText, false);
    }

    private void EnableButton(Button button, TextMeshProUGUI text, bool enable)
    {
        button.interactable = enable;
        text.color = enable ? Color.white : Color.grey;
    }

    private bool ShouldShowMoreInfo()
    {
        // Returns true only when the brand is Coven, server flag 0 is not set and the account does
        // not own Coven; if any of these differs, it returns false.
        if (brand_ != PermissionLevel.Coven)
        {
            return false;
        }

        if (GlobalServiceLocator.UserService.ServerFlags.CheckFlag(0))
		{
            return false;
        }

        if (ownsCoven_ == true)
        {
            return false;
        }

        return true;
    }

    private bool IsRankedMode()
    {
        bool isValidMode = selectedGameMode_ != null;
        bool isRanked = false;

		if (isValidMode == true)
		{
            if (selectedGameMode_.Flags != null)
            {
                // A mode counts as ranked when its Flags contain 'RankedPlay'; a null mode or null
                // Flags counts as unranked.
                isRanked = selectedGameMode_.Flags.Contains("RankedPlay");
            }
		}

        return isRanked;
    }

    private void SpinButtonArrows()
    {
        float zAngle;
        float tTime = Time.time;

        // Each cycle lasts 3 seconds: while more than 1 second remains the arrows rest, then for
        // the last second they turn at -360 degrees per second, about one full turn. For example,
        // if tCycle is set to 13 at Time.time 10, spinning runs from 12 to 13 and a new cycle
        // starts after 13.
        if (tTime > tCycle)
        {
            tCycle = tTime + 3f;
        }

        if (tCycle - tTime <= 1)
        {
            zAngle = (float)-360 * Time.deltaTime;
            SpinningImageRect.Rotate(0.0f, 0.0f, zAngle);
        }
    }

    public PartyGameModeSelectPopupController AutoClose()
    {
		// Adds a close for any button id; the handler stays attached for the popup's lifetime.
		OnButtonActivated += (int id) =>
		{
			Close();
		};

		return this;
	}

    void RemoveListeners()
    {
        if (ButtonOK != null)
        {
            ButtonOK.onClick.RemoveAllListeners();
        }

        if (ButtonCancel != null)
        {
            ButtonCancel.onClick.RemoveAllListeners();
        }
    }

    public void Close()
    {
        RemoveListeners();
        Destroy(gameObject);
    }
}
