/*
 * Popup for choosing whom to invite to the party, holding two lists of Friend entries: players
 * available to invite and those selected. Show rebuilds the available list from the friend service
 * and hooks both lists so choosing an entry moves it to the other one. It also closes itself on
 * OnKickedFromParty. Typed usernames can be added too, checked first against existing entries and
 * party members. Invite sends one party invite per selected entry and reports 1 through
 * OnButtonActivated, while the close button reports 2.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Collections;

public class PartyInvitePopupController : UIController
{
    public PartyMemberInviteableListController AvailableToAddList;
    public PartyMemberInviteableListController SelectedToAddList;
    public PartyMemberInviteableListItem ListItemTemplate;

    public Button ButtonInvite;
    public Button ButtonCancel;
    public Button ButtonAddUserManual;

    public TextMeshProUGUI ButtonInviteText;

    public TextMeshProUGUI AvailablePlayersLabel;
    public TextMeshProUGUI PlayersToInviteLabel;

	public TMP_InputField UserNameInputField;

    /// <summary>
    /// Cap on the selected list, enforced by both the manual entry path and
    /// AvailableToAddList_OnItemChosen, and shown as %y% in the header.
    /// </summary>
    private const int MAX_INVITES = 50;

    /// <summary>
    /// Starts as an empty delegate so the click handlers can invoke it without subscribers.
    /// </summary>
    public System.Action<int> OnButtonActivated = delegate (int a) { };

	IEnumerator Start()
    {
		yield return new WaitForServiceInitialization();

		PreloadSounds(new string[] {"Sound/Common/ClickSound", "Sound/Common/Error"});
	}

    public PartyInvitePopupController Show()
    {
        gameObject.SetActive(true);

        RebuildLists();
		InitializeListeners();
        ResetUserNameInputField();

        return this;
    }

	void InitializeListeners()
	{
		AvailableToAddList.OnItemChosen += AvailableToAddList_OnItemChosen;
		SelectedToAddList.OnItemChosen += SelectedToAddList_OnItemChosen;
		// Closes the popup whenever the friend service raises OnKickedFromParty while it is open.
		GlobalServiceLocator.FriendService.OnKickedFromParty += Close;
	}

	void RemoveListeners()
	{
		if (GlobalServiceLocator.FriendService != null)
		{
			GlobalServiceLocator.FriendService.OnKickedFromParty -= Close;
		}

		if (ButtonInvite != null)
		{
			ButtonInvite.onClick.RemoveAllListeners();
		}

		if (ButtonCancel != null)
		{
			ButtonCancel.onClick.RemoveAllListeners();
		}

		AvailableToAddList.OnItemChosen -= AvailableToAddList_OnItemChosen;
		SelectedToAddList.OnItemChosen -= SelectedToAddList_OnItemChosen;
	}

	void OnDestroy()
	{
		// Covers destruction that does not go through Close; unsubscribing a second time after
		// Close is a no-op.
		if (GlobalServiceLocator.FriendService != null)
		{
			GlobalServiceLocator.FriendService.OnKickedFromParty -= Close;
		}
	}

    private void RebuildLists()
    {
        Debug.Log("PartyInvitePopupController - rebuilding lists");

        AvailableToAddList.Clear();
        SelectedToAddList.Clear();

        // The selected list starts empty; only friends passing IsFriendAvailableToJoin are
        // offered, each in its own copy of the template.
        List<Friend> friendsToAdd = GlobalServiceLocator.FriendService.Friends.FindAll(IsFriendAvailableToJoin);

        friendsToAdd.ForEach(f =>
        {
            AvailableToAddList.AddListItem(Instantiate(ListItemTemplate), f);
        });

        UpdateHeaders();
    }

    public void HandleButtonInviteClicked()
    {
        PlaySound("Sound/Common/ClickSound");
        DisableButtons();
        // Buttons are disabled before invites go out, so a second click cannot send them again.
        InviteSelectedPlayers();
        OnButtonActivated.Invoke(1);
    }

    public void HandleButtonCloseClicked()
    {
        PlaySound("Sound/Common/ClickSound");
        DisableButtons();
        OnButtonActivated.Invoke(2);
    }

    public void SetUserInviteButtonManualEnabled(string entry)
    {
        // Enables the manual add button only for a non-empty entry; ResetUserNameInputField calls
        // it with an empty string to disable the button.
        ButtonAddUserManual.interactable = entry.Length > 0;
    }

    public void HandleButtonInviteUserManualClicked()
    {
        PlaySound("Sound/Common/ClickSound");

        // Lowercased, so the matching below is case-insensitive and a newly created entry carries
        // the lowercase name.
        string username = UserNameInputField.text.ToLower();

        if (username.Length < 1)
        {
            return;
        }

        // At the cap, the entry is ignored without a sound and the text stays in the field.
        if (SelectedToAddList.GetListData().Count < MAX_INVITES)
        {
            // manual entry can be an existing user...
            Friend existingUser = AvailableToAddList.GetListData().Find(s => (s.UserName.ToLower() == username));

            if (existingUser != null)
            {
                Debug.LogFormat("PartyInvitePopup: Adding manually entered existing user '{0}' to invite list.", username);
                // An existing available entry goes through the same path as a click, so it leaves
                // the available list.
                AvailableToAddList_OnItemChosen(0, existingUser);
                ResetUserNameInputField();
                return;
            }

            //alternately the user might have already been added so let them know...
            Friend existingSelectedUser = SelectedToAddList.GetListData().Find(s => (s.UserName.ToLower() == username));

            if (existingSelectedUser != null)
            {
                Debug.LogFormat("PartyInvitePopup: Manually entered user '{0}' has already been added to the Selected for Invite list.", username);
                PlaySound("Sound/Common/Error");
                ShowDialog(l10n("GUI_PARTY_CANNOT_INVITE_TITLE"), l10n("GUI_PARTY_ALREADY_ADDED_TO_INVITE_LIST"), DialogDetails.IconType.INFORMATION, DialogDetails.Preset.OK).AutoClose();
                return;
            }

            PartyMember existingPartyMember = GlobalServiceLocator.FriendService.PartyMembers.Find(s => (s.Username.ToLower() == username));

            if (existingPartyMember != null)
            {
                Debug.LogFormat("PartyInvitePopup: Manually entered user '{0}' has already been invited to the party.", username);
                PlaySound("Sound/Common/Error");
                ShowDialog(l10n("GUI_PARTY_CANNOT_INVITE_TITLE"), l10n("GUI_PARTY_ALREADY_IN_PARTY_LIST"), DialogDetails.IconType.INFORMATION, DialogDetails.Preset.OK).AutoClose();
                return;
            }

            //perhaps the name entered was possibly a friend on another platform so add a virtual friend..
            Debug.LogFormat("PartyInvitePopup: Adding manually entered virtual friend '{0}' to invite list.", username);
            // Anything unmatched becomes a new Friend marked Online. It was never in the available
            // list, so nothing is removed there, and deselecting it later moves it into that list.
            Friend newuser = new Friend(username, (int)-1, ActivityStatus.Online, false);
            AvailableToAddList_OnItemChosen(0, newuser);
            ResetUserNameInputField();
        }
    }

    private void AvailableToAddList_OnItemChosen(int idx, Friend friend)
    {
        // At MAX_INVITES the entry stays where it is and only the error sound plays; idx is not
        // used.
        if (SelectedToAddList.GetListData().Count < MAX_INVITES)
        {
            Debug.LogFormat("PartyInvitePopup: Adding friend '{0}' to invite list.", friend.UserName);

            // Entries created from manual input are not in the available list, so removal is
            // skipped for them.
            if (AvailableToAddList.GetListData().Contains(friend))
            {
                AvailableToAddList.RemoveListItem(friend);
            }

            SelectedToAddList.AddListItem(Instantiate(ListItemTemplate), friend);
            UpdateHeaders();
        }
        else
        {
            PlaySound("Sound/Common/Error");
        }
    }

    private void SelectedToAddList_OnItemChosen(int idx, Friend friend)
    {
        Debug.LogFormat("PartyInvitePopup: Removing friend '{0}' from invite list.", friend.UserName);

        SelectedToAddList.RemoveListItem(friend);
        AvailableToAddList.AddListItem(Instantiate(ListItemTemplate), friend);

        UpdateHeaders();
    }

    public void InviteSelectedPlayers()
    {
        List<Friend> friendsToInvite = SelectedToAddList.GetListData();

        foreach (Friend friend in friendsToInvite)
        {
            // Sends one invite per selected entry, by UserName; no response is checked here.
            GlobalServiceLocator.FriendService.InvitePlayerToParty(friend.UserName);
        }
    }

    private void UpdateHeaders()
    {
        // Fills the %x% and %y% placeholders; for example, 3 selected gives '3' and '50' in the
        // invite header.
        AvailablePlayersLabel.SetText(l10n("GUI_AVAILABLE_PLAYERS").Replace("%x%", AvailableToAddList.GetListData().Count.ToString()));
        PlayersToInviteLabel.SetText(l10n("GUI_INVITE_LIST").Replace("%x%", SelectedToAddList.GetListData().Count.ToString()).Replace("%y%", MAX_INVITES.ToString()));

        SetInviteButton();
    }

    private void SetInviteButton()
    {
        // Invite needs at least one selected entry; its enabled text takes the hex color and its
        // disabled text is grey.
        bool valid = SelectedToAddList.GetListData().Count > 0;
        ButtonInvite.interactable = valid == true;
        ButtonInviteText.color = valid == true ? "#FDBF2DFF".ParseColor() : Color.gray;
    }

    private bool IsFriendAvailableToJoin(Friend f)
    {
        // Only Online, Active or AFK friends qualify. Of those, a friend is offered when there is
        // no invite record for the exact username, or the invite is Denied, Failed, Kicked or
        // Left; any other status excludes them.
        if (f.Status == ActivityStatus.Online || f.Status == ActivityStatus.Active || f.Status == ActivityStatus.AFK)
        {
            //we need only those that haven't been invited yet or those whom we can reinvite
            PartyMemberInvite invite = GlobalServiceLocator.FriendService.PartyMemberInvites.Find(m => { return m.Username == f.UserName; });

            if (invite == null)
            {
                return true;
            }

            if (invite.Status == PartyMemberInviteStatus.Denied ||
                invite.Status == PartyMemberInviteStatus.Failed ||
                invite.Status == PartyMemberInviteStatus.Kicked ||
                invite.Status == PartyMemberInviteStatus.Left)
            {
                return true;
            }
        }

        return false;
    }

    private void ResetUserNameInputField()
    {
        UserNameInputField.text = string.Empty;
        SetUserInviteButtonManualEnabled(string.Empty);
    }

    private void DisableButtons()
    {
        EnableButton(ButtonInvite, ButtonInviteText, false);
        EnableButton(ButtonCancel, null, false);
    }

    private void EnableButton(Button button, TextMeshProUGUI text, bool enable)
    {
        button.interactable = enable;

        //can pass in null for texts that don't need to states between enable/disable...
        if (text != null)
        {
            text.color = enable ? Color.white : Color.grey;
        }
    }

    public void Close()
    {
        RemoveListeners();
        Destroy(gameObject);
    }

    public PartyInvitePopupController AutoClose()
    {
        OnButtonActivated += (int id) =>
        {
            Close();
        };

        return this;
    }
}
