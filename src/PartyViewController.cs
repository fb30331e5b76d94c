/*
 * Drives the party screen: the title, the game-mode button, the start and invite buttons, the
 * count label and the brand colors, all computed from the friend and user services. Start waits
 * for service initialization, subscribes to party events and refreshes. OnEnable refreshes again
 * once the friend service exists, and OnDestroy unsubscribes. The host requests a game-mode change
 * through HostSetPartyConfig, and the change is applied locally only when OnHostSetPartyConfigs
 * reports success, after which the whole view refreshes. A pending party invite is accepted
 * automatically once the local user is in a party or party chat has initialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class PartyViewController : HomeViewController {
    public HomeScenePopupController PopupController;
    public PartyPlayersList partyPlayersList;
    public PartyInviteListController partyInviteList;
    public TextMeshProUGUI viewLabel;

    public Button StartButton;
    public Button InviteButton;
    public Button GameModeSelectButton;

    public GameObject StartButtonGoldenFrame;
    public TextMeshProUGUI ChatPlaceholder;

    public PartyChatListener partyChatListener;
    public TextMeshProUGUI LabelPageTitle;

    public TMP_ColorGradient ClassicFontGradient;
    public TMP_ColorGradient CovenFontGradient;

    public Image GameModeArrowImage;

    public Image BackgroundImage;

    public Sprite BackgroundImageClassic;
    public Sprite BackgroundImageCoven;

    public TintController Tinter;

    #region Initialization
    /// <summary>
    /// Waits first because the title, the listeners and the refresh all read services that exist
    /// only after initialization.
    /// </summary>
    private IEnumerator Start() {
        Debug.Log("Starting PartyViewController");
        yield return new WaitForServiceInitialization();

        this.LabelPageTitle.SetText(l10n("GUI_PARTY_TITLE"));
        InitializeListeners();
        RefreshPartyView();
    }

    private void OnDestroy() {
        RemoveListeners();
    }

    /// <summary>
    /// OnEnable runs before Start on first activation, so the friend-service check skips a refresh
    /// that would read services not yet available. Later activations refresh right away.
    /// </summary>
    private void OnEnable() {
        Debug.LogFormat("Enabling PartyViewController. Services Initialized: {0}", (GlobalServiceLocator.FriendService != null));
        if (GlobalServiceLocator.FriendService != null) {
            RefreshPartyView();
        }
    }

    private void InitializeListeners() {
        GlobalServiceLocator.FriendService.OnUpdateYouHavePartyInvite += HandleOnUpdateYouHavePartyInvite;
        GlobalServiceLocator.FriendService.OnPartyStatusChanged += HandleOnUpdatePartyStatus;
        // Member and invite changes only alter counts and button states, so they redraw the header
        // without touching the game mode.
        GlobalServiceLocator.FriendService.OnPartyMembersChanged += RefreshHeader;
        GlobalServiceLocator.FriendService.OnPartyMemberInvitesChanged += RefreshHeader;
        GlobalServiceLocator.FriendService.OnPartyLobbyTypeChanged += OnPartyLobbyTypeChanged;
        GlobalServiceLocator.FriendService.OnHostSetPartyConfigs += HandleOnHostSetPartyConfigs;
        GlobalServiceLocator.FriendService.OnPartyMemberInviteUpdated += HandleOnPartyMemberInviteUpdated;
        GlobalServiceLocator.FriendService.OnUpdateYouArePartyHost += HandleOnUpdateYouArePartyHost;
        GlobalServiceLocator.FriendService.OnKickedFromParty += HandleOnKickedFromParty;
        this.partyChatListener.OnPartyChatInitialized += HandleOnPartyChatInitialized;
        Debug.Log("PartyViewController listeners initialized.");
    }

    /// <summary>
    /// Every handler added in InitializeListeners has a matching removal here. A handler left
    /// attached would keep the service referencing this destroyed view.
    /// </summary>
    private void RemoveListeners() {
        GlobalServiceLocator.FriendService.OnUpdateYouHavePartyInvite -= HandleOnUpdateYouHavePartyInvite;
        GlobalServiceLocator.FriendService.OnPartyStatusChanged -= HandleOnUpdatePartyStatus;
        GlobalServiceLocator.FriendService.OnPartyMembersChanged -= RefreshHeader;
        GlobalServiceLocator.FriendService.OnPartyMemberInvitesChanged -= RefreshHeader;
        GlobalServiceLocator.FriendService.OnPartyLobbyTypeChanged -= OnPartyLobbyTypeChanged;
        GlobalServiceLocator.FriendService.OnHostSetPartyConfigs -= HandleOnHostSetPartyConfigs;
        GlobalServiceLocator.FriendService.OnPartyMemberInviteUpdated -= HandleOnPartyMemberInviteUpdated;
        GlobalServiceLocator.FriendService.OnUpdateYouArePartyHost -= HandleOnUpdateYouArePartyHost;
        GlobalServiceLocator.FriendService.OnKickedFromParty -= HandleOnKickedFromParty;
        this.partyChatListener.OnPartyChatInitialized -= HandleOnPartyChatInitialized;
    }

    /// <summary>
    /// Game mode goes first because RefreshHeader bases the start and mode buttons on whether a
    /// game mode is set.
    /// </summary>
    private void RefreshPartyView() {
        Debug.Log("Entered PartyViewController.RefreshPartyView()");
        RefreshGameMode();
        RefreshHeader();
    }
    #endregion

    #region General
    private void OnDisable() {
        Debug.Log("Disabling PartyViewController");
        // Clears the tinter's temporary colors when the view is hidden.
        this.Tinter.ResetTempTintColors(null);
    }

    /// <summary>
    /// lobbyType is the brand's integer value and is cast back to PermissionLevel. The brand is
    /// written only when it differs, and then the header is redrawn in that brand's colors.
    /// </summary>
    private void OnPartyLobbyTypeChanged(int lobbyType) {
        Debug.LogFormat("Entered OnPartyLobbyTypeChanged. Brand: {0}", lobbyType);

        // Temporary
        if((int)GlobalServiceLocator.UserService.CurrentBrand != lobbyType) {
            GlobalServiceLocator.UserService.CurrentBrand = (PermissionLevel)lobbyType;
        }
        RefreshHeader();
    }

    private void RefreshGameMode() {
        // With no game mode yet, the brand is forced to Classic and the mode is set to Classic's
        // default.
        if (GlobalServiceLocator.FriendService.GameMode == null) {
            GlobalServiceLocator.FriendService.GameMode = new GameMode();
            GlobalServiceLocator.UserService.CurrentBrand = PermissionLevel.Classic;
            GlobalServiceLocator.FriendService.GameMode = GetDefaultModeForBrand(PermissionLevel.Classic);
        }

        TextMeshProUGUI gmname = GameModeSelectButton.GetComponentInChildren<TextMeshProUGUI>();
        gmname.text = GlobalServiceLocator.FriendService.GameMode.Label;
        // Only the host sees the drop-down arrow, which matches RefreshHeader disabling the mode
        // button for everyone else.
        GameModeArrowImage.gameObject.SetActive(GlobalServiceLocator.FriendService.IAmPartyHost);
    }
    #endregion

    #region Buttons
    public void OnClickGameMode() {
        GameMode currentGameMode = GlobalServiceLocator.FriendService.GameMode;
        // RefreshHeader makes this button interactable only for the host with a game mode set,
        // which keeps a null mode from reaching the popup.
        PartyGameModeSelectPopupController popupController = this.PopupController.ShowPartyGameModeSelectPopup(currentGameMode);
        popupController.OnButtonActivated += (int buttonId) => {
            // Button 1 confirms and button 2 cancels. A confirmed choice equal to the current mode
            // sends nothing. Otherwise the selection is only requested here, and
            // FriendService.GameMode changes later in HandleOnHostSetPartyConfigs.
            if (buttonId == 1) {
                int selectedGameModeId = popupController.SelectedGameMode.Id;
                if (currentGameMode.Id != selectedGameModeId) {
                    int selectedBrand = (int)popupController.SelectedBrand;
                    GlobalServiceLocator.FriendService.HostSetPartyConfig(selectedBrand, selectedGameModeId);
                }
            } else if (buttonId == 2) {
                Debug.Log("User cancelled out of the Party Game Mode Select popup.");
            }
        };
    }

    public void OnClickInviteFriends() {
        this.PopupController.ShowPartyInvitePopup();
    }

    private void HandleOnUpdateYouHavePartyInvite(bool hasInvite) {
        RefreshHeader();
    }

    #endregion

    #region GameFeel

    protected void HandleOnUpdatePartyStatus(bool inParty) {
        Debug.Log("Entered PartyViewController.HandleUpdatePartyStatus");
        // Joining a party while an invite is pending answers that invite with Accept.
        if (inParty && GlobalServiceLocator.FriendService.PendingPartyInvite != null) {
            GlobalServiceLocator.FriendService.SendPartyInviteResponse(GlobalServiceLocator.FriendService.PendingPartyInvite, PartyResponse.Accept);
        }
    }

    protected void HandleOnPartyMemberInviteUpdated(PartyMemberInvite partyMemberInvite) {
        // When an invitee accepts, the host sends its current brand and mode again, so the party
        // config is set once more with the new member present.
        if (GlobalServiceLocator.FriendService.IAmPartyHost && partyMemberInvite.Status == PartyMemberInviteStatus.Accepted) {
            int brand = (int)GlobalServiceLocator.UserService.CurrentBrand;
            int gameMode = GlobalServiceLocator.FriendService.GameMode.Id;
            GlobalServiceLocator.FriendService.HostSetPartyConfig(brand, gameMode);
        }
    }

    protected void HandleOnHostSetPartyConfigs(int brand, int gameMode, int result) {
        Debug.Log(string.Format("Host clicked: Brand({0}) | Mode({1}) | Result({2})", brand, gameMode, result));
        // Result 0 applies the config, results 1 and 2 only play the error sound, and any other
        // result does nothing.
        if (result == 0) {
            if (GlobalServiceLocator.FriendService.GameMode == null) {
                GlobalServiceLocator.FriendService.GameMode = new GameMode();
            }
            // The brand and mode are applied only when the reported mode id differs from the
            // current one, so a repeat of the current config neither changes the brand nor
            // refreshes the view. For example, the host's own re-send after an invite is accepted
            // reports the mode that is already set and is ignored here.
            if (GlobalServiceLocator.FriendService.GameMode.Id != gameMode) {
                GlobalServiceLocator.UserService.CurrentBrand = (PermissionLevel)brand;
                // If 0, show the default, otherwise show whatever specific mode was selected
                if (gameMode == 0) {
                    GlobalServiceLocator.FriendService.GameMode = GetDefaultModeForBrand((PermissionLevel)brand);
                } else {
                    // A non-zero id is used directly as the key into the game rules' GameModes
                    // dictionary.
                    GlobalServiceLocator.FriendService.GameMode = GlobalServiceLocator.GameRulesService.GetGameRules().GameModes[gameMode];
                }
                RefreshPartyView();
            }
        } else if (result == 1 || result == 2) {
            PlaySound("Sound/Common/Error");
        }
    }

    protected void HandleOnUpdateYouArePartyHost(bool IAmPartyHost) {
        RefreshHeader();
    }

    protected void HandleOnKickedFromParty() {
        Debug.Log("I was kicked from party.");
    }

    private void HandleOnPartyChatInitialized() {
        // Performs the same auto-accept as HandleOnUpdatePartyStatus, triggered here when party
        // chat becomes ready.
        if (GlobalServiceLocator.FriendService.PendingPartyInvite != null) {
            GlobalServiceLocator.FriendService.SendPartyInviteResponse(GlobalServiceLocator.FriendService.PendingPartyInvite, PartyResponse.Accept);
        }
    }
    #endregion

    #region Functional
    /// <summary>
    /// Matches modes whose DefaultForBrand equals the brand's integer value plus one, so a brand
    /// whose value is 1 picks the mode with DefaultForBrand 2. Find returns null when no mode
    /// matches. Any brand other than Classic or Coven also yields null, after a warning.
    /// </summary>
    private GameMode GetDefaultModeForBrand(PermissionLevel brand) {
        if (brand == PermissionLevel.Classic || brand == PermissionLevel.Coven) {
            List<GameMode> list = new List<GameMode>(GlobalServiceLocator.GameRulesService.GetGameRules().GameModes.Values);
            int brandAdjusted = (int)brand + 1;
            return list.Find(m => m.DefaultForBrand == brandAdjusted);
        } else {
            Debug.LogWarningFormat("No default game mode was found for brand {0}. Check GameRules.xml to ensure at least one mode is marked with DefaultForBrand with this brand id.", (int)brand);
            return null;
        }
    }

    private void RefreshHeader() {
        Debug.Log("Entered PartyViewController.ValidateHeader()");
        // The label shows the player count while the players list is active and the invite count
        // otherwise.
        bool inviteViewActive = this.partyPlayersList.gameObject.activeSelf;
        // Enabled controls use the brand's text color and disabled ones use plain gray.
        Color activeColor = this.Tinter.GetBrandTextColor(false);

        if (viewLabel != null) {
            viewLabel.text = inviteViewActive
                        ? string.Format("Players: {0}", GlobalServiceLocator.FriendService.PartyMembers.Count)
                        : string.Format("Invites: {0}", GlobalServiceLocator.FriendService.PartyMemberInvites.Count);
        }

        Color inactiveColor = Color.gray;
        GameMode currentGameMode = GlobalServiceLocator.FriendService.GameMode;

        // Starting a game and changing the mode both require being host with a game mode set,
        // while inviting needs host status or invite power.
        StartButton.interactable = (GlobalServiceLocator.FriendService.IAmPartyHost && currentGameMode != null);
        StartButton.GetComponentInChildren<TextMeshProUGUI>().color = (StartButton.interactable) ? activeColor : inactiveColor;
        StartButtonGoldenFrame.SetActive(StartButton.interactable);

        InviteButton.interactable = (GlobalServiceLocator.FriendService.IAmPartyHost || GlobalServiceLocator.FriendService.IHavePartyInvitePower);
        InviteButton.GetComponentInChildren<TextMeshProUGUI>().color = (InviteButton.interactable) ? activeColor : inactiveColor;

        GameModeSelectButton.interactable = (GlobalServiceLocator.FriendService.IAmPartyHost && currentGameMode != null);
        GameModeSelectButton.GetComponentInChildren<TextMeshProUGUI>().color = (GameModeSelectButton.interactable) ? activeColor : inactiveColor;

        ChatPlaceholder.color = activeColor;

        // Selects proper header gradient
        switch (GlobalServiceLocator.UserService.CurrentBrand) {
            case PermissionLevel.Classic:
                this.LabelPageTitle.colorGradientPreset = ClassicFontGradient;
                break;
            case PermissionLevel.Coven:
                this.LabelPageTitle.colorGradientPreset = CovenFontGradient;
                break;
            default:
                Debug.LogWarningFormat("Current PermissionLevel (Brand) is invalid: {0}", GlobalServiceLocator.UserService.CurrentBrand);
                break;
        }

        // Set Colors
        TintColors();
    }

    public void OnClickStartGame() {
        PlaySound("Sound/Common/ClickSound");
        GameMode gameMode = GlobalServiceLocator.FriendService.GameMode;
        // Without a game mode, the click only plays the sound and starts nothing.
        if (gameMode != null) {
            GlobalServiceLocator.FriendService.StartPartyGame(gameMode.Id);
        }
    }

    private void InitializeBackgroundImage() {
        Debug.Log("Entered PartyViewController.InitializeUI");

        // Any other brand logs a warning and leaves the background sprite unchanged.
        switch (GlobalServiceLocator.UserService.CurrentBrand) {
            case PermissionLevel.Classic:
                Debug.Log("Setting background image to Classic Background");
                BackgroundImage.sprite = this.BackgroundImageClassic;
                break;
            case PermissionLevel.Coven:
                Debug.Log("Setting background image to Coven Background");
                BackgroundImage.sprite = this.BackgroundImageCoven;
                break;
            default:
                Debug.LogWarningFormat("Current PermissionLevel (Brand) is invalid: {0}", GlobalServiceLocator.UserService.CurrentBrand);
                return;
        }
    }

    private void TintColors() {
        Debug.Log("Entered PartyViewController.TintColors");

        // Both known brands pass Unspecified and null to the tinter. Any other brand logs a
        // warning and skips tinting.
        switch (GlobalServiceLocator.UserService.CurrentBrand) {
            case PermissionLevel.Classic:
                Debug.Log("Tinting colors to Classic");
                this.Tinter.UpdateTintColors(PermissionLevel.Unspecified, null);
                break;
            case PermissionLevel.Coven:
                Debug.Log("Tinting colors to Coven");
                this.Tinter.UpdateTintColors(PermissionLevel.Unspecified, null);
                break;
            default:
                Debug.LogWarningFormat("Current PermissionLevel (Brand) is invalid: {0}", GlobalServiceLocator.UserService.CurrentBrand);
                return;
        }
    }
    #endregion
}
