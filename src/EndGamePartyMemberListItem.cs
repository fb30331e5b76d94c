/*
 * Holds one player's end-of-game party data and the list row that displays it.
 * EndGamePartyMemberInfo carries the player's names, zero-based position, connection status and
 * the roles the player held, in order. The row fills its labels from that data and colors them by
 * status. It also tracks the game service's status events for its own position. When the row is
 * selected, it shows a control panel with add-friend and report buttons. Each button is hidden for
 * players already friended, requested or reported, and the whole button panel is hidden for the
 * local user.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI; // Required when Using UI elements.
using UnityEngine.EventSystems; // Required when using Event data.



public class EndGamePartyMemberInfo
{
    public string OriginalName;
    public string AccountName;
    public int Position;
    /// <summary>
    /// Starts empty in the constructor; FinalRoleId treats the last entry as the role the player
    /// ended with.
    /// </summary>
    public List<int> Roles;
    public EndGamePartyMemberStatus UserStatus;

    public EndGamePartyMemberInfo(string originalName, string accountName, int position, 
                                  EndGamePartyMemberStatus status)
    {
        OriginalName = originalName;
        AccountName = accountName;
        Position = position;
        UserStatus = status;
        Roles = new List<int>();
    }

    /// <summary>
    /// Returns the last role id, or -1 when no roles are recorded; for example, Roles [3, 7] gives
    /// 7.
    /// </summary>
    public int FinalRoleId
    {
        get
        {
            if (Roles.Count > 0)
            {
                return Roles[Roles.Count - 1];
            }
            return -1;
        }
    }
 }

public class EndGamePartyMemberListItem : ListItem<EndGamePartyMemberInfo>
{
    public TextMeshProUGUI PositionNumber;
    public TextMeshProUGUI AccountName;
    public TextMeshProUGUI OriginalName;
    public TextMeshProUGUI RoleName;
    public TextMeshProUGUI PreviousRolesList;

    public RectTransform controlPanel;
    public RectTransform buttonPanel;

    public GameObject PreviousRolesPanel;

    public Button AddFriendButton;
    public Button ReportButton;
    public ReportPlayerController ReportPlayerPrefab;
    protected ReportPlayerController currentReportDialog_;
    
    /// <summary>
    /// Defaults to a no-op so HandleClickAddFriend can invoke it without a null check; the list
    /// controller adds its handler with +=.
    /// </summary>
    public Action<string> OnAddFriendClicked = (a) => {};

    void Start()
    {
        RefreshControlPanelState();
        // The handler is subscribed in Start and removed only in OnDestroy, so the row keeps
        // getting status events while it is disabled.
        GlobalServiceLocator.GameService.OnEndGamePartyMemberStatusChanged += OnEndGamePartyMemberStatusChanged;
    }

    void OnDestroy()
    {
        GlobalServiceLocator.GameService.OnEndGamePartyMemberStatusChanged -= OnEndGamePartyMemberStatusChanged;
    }

    /// <summary>
    /// The event is raised with a position, and each row reacts only when it matches its own
    /// Data.Position.
    /// </summary>
    void OnEndGamePartyMemberStatusChanged(int position, EndGamePartyMemberStatus status)
    {
        if (Data.Position == position)
        {
            UpdateStatusColor(status);
        }
    }

    void UpdateStatusColor(EndGamePartyMemberStatus status)
    {
        // The position label's current color is used as the marker for all four labels, so colors
        // are reassigned only when the status color changes.
        if (PositionNumber.color != GetColor(status))
        {
            var labelColor = GetColor(status);

            PositionNumber.color = labelColor;
            RoleName.color = labelColor;
            OriginalName.color = labelColor;
            AccountName.color = labelColor;
        }
    }

    /// <summary>
    /// Joined maps to white, Disconnected and Left to red, and any other status to gray.
    /// </summary>
    Color GetColor(EndGamePartyMemberStatus status)
    {
        switch(status)
        {
            case EndGamePartyMemberStatus.Joined:
                return Color.white;
            case EndGamePartyMemberStatus.Disconnected:
                return Color.red;
            case EndGamePartyMemberStatus.Left:
                return Color.red;
            default:
                return Color.gray;
        }
    }

    protected override void OnSelectedStateChanged()
    {
        RefreshControlPanelState();
    }

    /// <summary>
    /// Visibility is recomputed in full on every call. The report button hides if the player was
    /// already reported by position or by account name. The add-friend button hides if the account
    /// name matches a friend or a pending request, ignoring case.
    /// </summary>
    void RefreshControlPanelState()
    {
        controlPanel.gameObject.SetActive(selected_);

        bool alreadyReported = GlobalServiceLocator.GameService.IsPlayerAlreadyReported(Data.Position) ||
                               GlobalServiceLocator.GameService.IsPlayerAlreadyReported(Data.AccountName);

        ReportButton.gameObject.SetActive(!alreadyReported);

        bool alreadyFriended = false;
        // Without a friend service or a friends list, alreadyFriended stays false and the
        // add-friend button is shown.
        if (GlobalServiceLocator.FriendService != null && GlobalServiceLocator.FriendService.Friends != null)
        {
            bool isAFriend = GlobalServiceLocator.FriendService.Friends.Find((f) => {
                return f.UserName.ToLower() == Data.AccountName.ToLower();
            }) != null;

            bool isAFriendRequest = GlobalServiceLocator.FriendService.FriendRequests.Find((f) => {
                return f.UserName.ToLower() == Data.AccountName.ToLower();
            }) != null;

            alreadyFriended = isAFriend || isAFriendRequest;
        }

        AddFriendButton.gameObject.SetActive(!alreadyFriended);
        
        // The button panel needs selection, a player other than the local user, and at least one
        // visible button; for example, a player already reported and already friended leaves the
        // panel hidden.
        buttonPanel.gameObject.SetActive(selected_ && !IsThisMe() &&
                (AddFriendButton.gameObject.activeSelf ||
                ReportButton.gameObject.activeSelf));
    }

    protected override void OnDataSet(EndGamePartyMemberInfo data)
    {
        // Positions are zero-based, so position 0 is shown as "1.".
        PositionNumber.SetText((data.Position + 1) + ".");
        AccountName.SetText(data.AccountName);
        OriginalName.SetText(data.OriginalName);
        // The final role id indexes the game rules' Roles collection to get the name shown.
        RoleName.SetText(GlobalServiceLocator.GameRulesService.GetGameRules().Roles[data.FinalRoleId].Name);

        UpdateStatusColor(data.UserStatus);
        BuildPreviousRolesList();
    }

    void BuildPreviousRolesList()
    {
        // With fewer than two roles there is no earlier role to show, so the previous-roles panel
        // is hidden.
        if (Data.Roles.Count < 2)
        {
            PreviousRolesPanel.SetActive(false);
            return;
        }

        PreviousRolesPanel.SetActive(true);
        var finalRoleId = Data.FinalRoleId;
        var rolesList = string.Empty;

        // Every entry that differs from the final id is listed, wrapped in a TextMeshPro color tag
        // with its rule color and separated by commas. Entries equal to the final id are skipped
        // wherever they appear; for example, roles [2, 5, 2, 9] list 2, 5, 2, while [9, 4, 9]
        // lists only 4.
        foreach (int roleId in Data.Roles)
        {
            if (roleId != finalRoleId)
            {
                Role role = GlobalServiceLocator.GameRulesService.GetGameRules().Roles[roleId];
                string htmlColor = ColorUtility.ToHtmlStringRGBA(role.Color);
                if (rolesList.Length > 0)
                {
                    rolesList = $"{rolesList}, <color=#{htmlColor}>{role.Name}</color>";
                }
                else
                {
                    rolesList = $"<color=#{htmlColor}>{role.Name}</color>";
                }
            }
        }

        PreviousRolesList.SetText(rolesList);
    }

    bool IsThisMe()
    {
        // Account names are compared ignoring case. If user info or the username is missing, a
        // warning is logged and the row is treated as another player's.
        if (GlobalServiceLocator.UserService.UserInfo != null && GlobalServiceLocator.UserService.UserInfo.Username != null)
        {
            return Data.AccountName.ToLower() == GlobalServiceLocator.UserService.UserInfo.Username.ToLower();
        }

        Debug.LogWarning("Unable to determine if End Game Party Member is me. UserInfo or UserInfo.Username is null.");
        return false;
    }

    public void HandleClickThisButton ()
    {
        PlaySound("Sound/Common/ClickSound");

        RaiseOnItemActivated();

        RefreshControlPanelState();
    }

    public void HandleClickAddFriend ()
    {
        PlaySound("Sound/Common/ClickSound");

        var accountName = Data.AccountName;
        
        controlPanel.gameObject.SetActive(false);

        OnAddFriendClicked(accountName);
    }

    public void HandleClickReport()
    {
        PlaySound("Sound/Common/ClickSound");
        
        controlPanel.gameObject.SetActive(false);

        // Remove any existing dialog.
        if (currentReportDialog_ != null)
        {
            // Each row keeps only one report dialog; starting a new report replaces any dialog
            // already open.
            Destroy(currentReportDialog_.gameObject);
            currentReportDialog_ = null;
        }

        // Uses the first canvas in FindObjectsOfType's order whose name does not start with "Bug";
        // if no canvas qualifies, no dialog opens.
        Canvas[] canvases = FindObjectsOfType<Canvas>();
        foreach (Canvas canvas in canvases)
        {
            if (!canvas.gameObject.name.StartsWith("Bug", StringComparison.InvariantCulture))
            {
                // Instantiate our UI element prefab, and make it a child of the Canvas.
                currentReportDialog_ = Instantiate(ReportPlayerPrefab);
                // Passing false for worldPositionStays keeps the prefab's local layout under the
                // canvas.
                currentReportDialog_.GetComponent<RectTransform>().SetParent(canvas.GetComponent<RectTransform>(), false);

                // Handle our Input Field initialization:
                currentReportDialog_.SetPlayerName(Data.AccountName, Data.Position);

                currentReportDialog_.OnCancelled.AddListener(()=>{
                    Destroy(currentReportDialog_.gameObject);
                    currentReportDialog_ = null;
                });

                // Submitting sends the position passed in by the dialog, along with its reason and
                // details, to the game service, then destroys the dialog; cancelling only destroys
                // it.
                currentReportDialog_.OnSubmitted.AddListener((position) => {
                    ReportedPlayerInfo pi = new ReportedPlayerInfo();
                    pi.Position = position;
                    pi.Reason = currentReportDialog_.GetReason();
                    pi.Description = currentReportDialog_.GetDetails();

                    GlobalServiceLocator.GameService.ReportPlayer(pi);
                    
                    Destroy(currentReportDialog_.gameObject);
                    currentReportDialog_ = null;
                });

                break;  // Stop enumerating canvases, because we found the main canvas.
            }
        }
    }
}
