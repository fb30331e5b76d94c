/*
 * Drives the lobby screen: after the services are ready, it fills the user list, the role lists
 * and the role catalog from the service's current lobby, then keeps them in step through lobby
 * service events. In custom lobbies the host picks roles from the catalog and removes them from
 * HostRoleList. Each change re-runs the role list validator and swaps the catalog for a full-list
 * panel once the roles reach the mode's player maximum. Host-only buttons follow the lobby's
 * IAmHost flag, which the promotion handlers set before calling UpdateHostControls. Starting a
 * game is checked locally with ValidateGameSetup before the request is sent, and the start button
 * stays disabled until a cancel arrives.
 */
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class LobbySceneController : UIController
{
    public TextTimer Timer;
    public RoleListController HostRoleList;
    public RoleListController RoleList;
    public UserListController UserList;
    public CatalogListController CatalogList;
    public ChatController ChatBox;
    public TextMeshProUGUI LobbyName;
    public GameObject InvalidRoleListMessage;
    public GameObject RoleListInfoPanel;
    public TextMeshProUGUI RoleListInfoPanelMessage;
    public TextMeshProUGUI PlayerCountLabel;
    public Button HostControlsButton;
    public Button StartGameButton;
    public RectTransform LobbyPanel;
    
    private GameMode gameMode_;
    private Lobby currentLobby_;

    private LobbyUser Me;

    /// <summary>
    /// Created only when the game mode has role list rule sets; each use checks those rule sets or
    /// this field for null first.
    /// </summary>
    private RoleListValidator roleListValidator_;

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        GlobalServiceLocator.LobbyService.OnUserJoinedLobby += HandleServerOnUserJoinedLobby;
        GlobalServiceLocator.LobbyService.OnUserLeftLobby += HandleServerOnUserLeftLobby;
        GlobalServiceLocator.LobbyService.OnHostStartedGame += HandleServerOnHostStartedGame;
        GlobalServiceLocator.LobbyService.OnStartCancelled += HandleServerOnStartCancelled;
        GlobalServiceLocator.LobbyService.OnHostChanged += HandleServerOnHostChanged;
        GlobalServiceLocator.LobbyService.OnRoleAdded += HandleOnRoleAdded;
        GlobalServiceLocator.LobbyService.OnRoleRemoved += HandleOnRoleRemoved;
        GlobalServiceLocator.LobbyService.OnPromotedToHost += HandleOnPromotedToHost;
        GlobalServiceLocator.LobbyService.OnNoLongerHost += HandleOnNoLongerHost;

        currentLobby_ = GlobalServiceLocator.LobbyService.CurrentLobby;
        gameMode_ = GlobalServiceLocator.LobbyService.CurrentLobby.GameMode;

        if (gameMode_.RoleListRuleSets != null)
        {
            roleListValidator_ = new RoleListValidator(
                currentLobby_.GameMode.RoleListRuleSets,
                GlobalServiceLocator.LocalizationService,
                GlobalServiceLocator.GameRulesService.GetGameRules());
        }

        // Users are added in lobby order, so each index matches its entry in the game mode's fixed
        // role list for non-custom lobbies.
        for (int i = 0; i < currentLobby_.Users.Count; ++i)
        {
            AddUser(i, currentLobby_.Users[i]);
        }

        // Replays roles already chosen before this scene loaded through the same handler the
        // service calls for new roles.
        foreach (var r in currentLobby_.CustomRoles)
        {
            HandleOnRoleAdded(r);
        }

        if (gameMode_ != null && gameMode_.Catalog != null && this.CatalogList != null)
        {
            foreach (Catalog.Entry entry in gameMode_.Catalog.Entries)
            {
                CatalogEntryListItem item = (CatalogEntryListItem) CatalogList.AddItem(entry);
                // Clicking a catalog entry only sends AddRole; the lists change in
                // HandleOnRoleAdded when the service raises OnRoleAdded.
                item.OnRoleSelected += HandleClickRoleSelected;
            }
        }
        else
        {
            // Without a catalog there is nothing to pick, so the host controls button is hidden
            // here, and UpdateHostControls leaves it as it is.
            this.HostControlsButton.gameObject.SetActive(false);
        }

        Debug.Log("Clearing previously reported players list.");
        GlobalServiceLocator.GameService.ReportedPlayers.Clear();
        LobbyName.SetText(gameMode_.Label);
        HostRoleList.OnItemChosen += HandleOnRoleListItemIndexSelected;
        ChatBox.OnChatInput += HandleOnChatInput;
        UpdateHostControls();
    }

    protected void AddUser(int index, LobbyUser user)
    {
        UserList.AddItem(user);

        // Non-custom lobbies show a fixed role per seat, so a user's role row is taken from
        // gameMode_.RoleList at the same index.
        if (gameMode_.LobbyType != LobbyType.Custom)
        {
            RoleList.AddItem(gameMode_.RoleList[index]);
        }

        PlayerCountLabel.SetText(UserList.GetListData().Count.ToString());
    }

    // Buttons
    public void HandlePlayClickSound()
    {
        PlaySound("Sound/Common/ClickSound");
    }

    public void HandleClickStartGame()
    {
        string error;
        var validGameSetup = ValidateGameSetup(out error);

        // validate lobby
        if (validGameSetup)
        {
            // Disabled before the request so it is not sent twice; HandleServerOnStartCancelled
            // turns it back on.
            SetStartGameButtonEnabled(false);
            GlobalServiceLocator.LobbyService.StartGame();
        }
        else
        {
            ShowDialog(error, DialogDetails.Preset.OK).AutoClose();
        }
    }

    public void handleClickLeaveLobby()
    {
        GlobalServiceLocator.LobbyService.LeaveLobby();
    }

    public void HandleClickRoleSelected(RoleConfig roleConfig)
    {
        GlobalServiceLocator.LobbyService.AddRole(roleConfig.Role.Id);
    }

    public void HandleOnRoleListItemIndexSelected(int index, Role role)
    {
        // remove from host and players list
        if (gameMode_.LobbyType == LobbyType.Custom)
        {
            // The row is removed from both lists locally before RemoveRole is sent. The shortened
            // list is then validated, and the catalog is shown again when the list is below
            // MaximumPlayers.
            RoleList.RemoveListItem(index);
            HostRoleList.RemoveListItem(index);

            GlobalServiceLocator.LobbyService.RemoveRole(index);

            var roleData = RoleList.GetListData();

            if (currentLobby_.GameMode.RoleListRuleSets != null)
            {
                var isValid = roleListValidator_.Validate(roleData);
                InvalidRoleListMessage.SetActive(!isValid);
            }

            if (roleData.Count >= currentLobby_.GameMode.MaximumPlayers)
            {
                this.CatalogList.gameObject.SetActive(false);
                RoleListInfoPanel.SetActive(true);
            }
            else
            {
                RoleListInfoPanel.SetActive(false);
                this.CatalogList.gameObject.SetActive(true);
            }
        }
    }

    // Chat
    public void HandleOnChatInput(string text)
    {
        GlobalServiceLocator.ChatService.SendMessage(text);  
    }

    // Events handling server responses
    protected void HandleServerOnUserJoinedLobby(LobbyUser user, bool ShouldShowChat)
    {
        // Treats the newcomer as the last entry of currentLobby_.Users. With 4 users it is added
        // at index 3, which picks gameMode_.RoleList[3] in a non-custom lobby.
        AddUser(currentLobby_.Users.Count - 1, user);
    }

    protected void HandleServerOnUserLeftLobby(LobbyUser user)
    {
        UserList.RemoveListItem(user.Position);
        if (gameMode_.RoleList != null)
        {
            // Drops the role row at the index equal to the lobby's user count when the event is
            // handled, for example row 5 when Users holds 5 entries.
            RoleList.RemoveListItem(currentLobby_.Users.Count);
        }
        PlayerCountLabel.SetText(UserList.GetListData().Count.ToString());
    }

    protected void HandleServerOnHostStartedGame()
    {
        // The countdown length comes from the game mode's "lobby_start" timing, and the timer
        // takes the lobby name's place while it runs.
        Timer.Seconds = gameMode_.TimingProfile["lobby_start"];
        Timer.gameObject.SetActive(true);
        LobbyName.gameObject.SetActive(false);
    }

    protected void HandleServerOnStartCancelled()
    {
        // Reverses HandleServerOnHostStartedGame and HandleClickStartGame: the timer is zeroed and
        // hidden, the name is shown, and the start button is enabled again.
        Timer.Seconds = 0;
        ShowDialog(l10n("GUI_START_COUNTDOWN_CANCELED"), DialogDetails.Preset.OK).AutoClose();
        Timer.gameObject.SetActive(false);
        LobbyName.gameObject.SetActive(true);
        SetStartGameButtonEnabled(true);
    }

    protected void HandleOnNoLongerHost()
    {
        // IAmHost is set here and in HandleOnPromotedToHost because UpdateHostControls reads only
        // that flag.
        currentLobby_.IAmHost = false;
        UpdateHostControls();
    }
    
    protected void HandleServerOnHostChanged(LobbyUser newHost)
    {
        // Host visibility for this client depends on IAmHost alone, so this only refreshes the
        // controls from the current flag.
        UpdateHostControls();
    }
    
    protected void HandleOnRoleAdded(Role role)
    {
        RoleList.AddItem(role);
        HostRoleList.AddItem(role);

        var roleData = RoleList.GetListData();

        if (currentLobby_.GameMode.RoleListRuleSets != null)
        {
            var isValid = roleListValidator_.Validate(roleData);
            InvalidRoleListMessage.SetActive(!isValid);
        }

        // Once the role count reaches MaximumPlayers (for example 15 of 15), the catalog is hidden
        // and the full-list message is shown; one role fewer shows the catalog again.
        if (roleData.Count >= currentLobby_.GameMode.MaximumPlayers)
        {
            RoleListInfoPanel.SetActive(true);
            RoleListInfoPanelMessage.SetText(l10n("GUI_CUSTOM_LOBBY_ROLE_LIST_FULL"));
            this.CatalogList.gameObject.SetActive(false);
        }
        else
        {
            RoleListInfoPanel.SetActive(false);
            this.CatalogList.gameObject.SetActive(true);
        }
    }
    
    protected void HandleOnRoleRemoved(int index)
    {
        // Only the two lists and the validity message change here.
        RoleList.RemoveListItem(index);
        HostRoleList.RemoveListItem(index);

        var roleData = RoleList.GetListData();

        if (currentLobby_.GameMode.RoleListRuleSets != null)
        {
            var isValid = roleListValidator_.Validate(roleData);
            InvalidRoleListMessage.SetActive(!isValid);
        }
    }


    public void HandleOnPromotedToHost()
    {
        currentLobby_.IAmHost = true;

        UpdateHostControls();
    }

    public void HandleOnKeyboardOpened(Rect area)
    {
        // A negative size delta shrinks the panel by the on-screen keyboard's height;
        // HandleOnKeyboardClosed restores it to 0.
        LobbyPanel.sizeDelta = new Vector2(0, -area.height);
    }

    public void HandleOnKeyboardClosed()
    {
        LobbyPanel.sizeDelta = new Vector2(0, 0);
    }

    /// <summary>
    /// Each failing check overwrites error, so only the last failure's message is returned. With
    /// too few users and a role count mismatch, only the mismatch text comes back.
    /// </summary>
    private bool ValidateGameSetup(out string error)
    {
        error = string.Empty;

        var valid = true;
        List<LobbyUser> users = UserList.GetListData();
        
        // first check that we have enough users

        if (users.Count < gameMode_.MinimumPlayers)
        {
            valid = false;
            error = l10n("GUI_MIN_PLAYERS_IN_GAME").Replace("%number%", gameMode_.MinimumPlayers.ToString());
        }

        if (roleListValidator_ != null)
        {
            // Cleared first, so any rule joined into error below comes from this call's Validate.
            roleListValidator_.BrokenRules.Clear();

            // now check the role list
            List<Role> roles = RoleList.GetListData();

            // Every user needs exactly one role; this count check runs before the rule sets are
            // applied.
            if (roles.Count != users.Count)
            {
                valid = false;
                error = l10n("GUI_CUSTOM_LOBBY_MUST_EQUAL_NUM_USERS");
            }
            else if (currentLobby_.GameMode.RoleListRuleSets != null &&
                !roleListValidator_.Validate(roles) &&
                roleListValidator_.BrokenRules != null &&
                roleListValidator_.BrokenRules.Count > 0)
            {
                valid = false;
                error = string.Join("\n", roleListValidator_.BrokenRules.ToArray());
            }
        }

        return valid;
    }

    private void UpdateHostControls()
    {
        // Host buttons appear only in custom lobbies, and only on the client whose lobby has
        // IAmHost set.
        var shouldSeeHostButtons = currentLobby_.GameMode.LobbyType == LobbyType.Custom && currentLobby_.IAmHost;

        // Start
        StartGameButton.gameObject.SetActive(shouldSeeHostButtons);

        // Role selection
        if (gameMode_ != null && gameMode_.Catalog != null && this.CatalogList != null)
        {
            // Left hidden when there is no catalog, matching Start.
            this.HostControlsButton.gameObject.SetActive(shouldSeeHostButtons);
        }
    }

    private void SetStartGameButtonEnabled(bool isEnabled)
    {
        StartGameButton.interactable = isEnabled;
        // Needs a CanvasGroup on the button; half alpha marks it as disabled.
        StartGameButton.GetComponent<CanvasGroup>().alpha = isEnabled ? 1.0f : 0.5f;
    }

    private void OnDestroy()
    {
        GlobalServiceLocator.LobbyService.OnUserJoinedLobby -= HandleServerOnUserJoinedLobby;
        GlobalServiceLocator.LobbyService.OnUserLeftLobby -= HandleServerOnUserLeftLobby;
        GlobalServiceLocator.LobbyService.OnHostStartedGame -= HandleServerOnHostStartedGame;
        GlobalServiceLocator.LobbyService.OnStartCancelled -= HandleServerOnStartCancelled;
        GlobalServiceLocator.LobbyService.OnHostChanged -= HandleServerOnHostChanged;
        GlobalServiceLocator.LobbyService.OnRoleAdded -= HandleOnRoleAdded;
        GlobalServiceLocator.LobbyService.OnRoleRemoved -= HandleOnRoleRemoved;
        GlobalServiceLocator.LobbyService.OnPromotedToHost -= HandleOnPromotedToHost;
        GlobalServiceLocator.LobbyService.OnNoLongerHost -= HandleOnNoLongerHost;
    }
}
