/*
 * Validates a typed username and, when it passes, sends a friend invite through the friend
 * service. Submitting the field and clicking Add both go to AddFriend. AddFriend trims the name
 * and checks it against the current user, the friend list and recent requests. It then either
 * sends the invite and fires OnSuccess, or shows an error dialog that closes itself.
 * PrepopulateFriendName puts the popup into a locked single-name mode that closes it after a
 * successful invite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AddFriendPopupController : UIController
{
	public TMPro.TMP_InputField InputField;

	/// <summary>
	/// Starts as an empty delegate, so AddFriend can call it without a null check. It runs after
	/// the invite is sent and the field is cleared, before any close.
	/// </summary>
	public Action OnSuccess = () => {};

	private bool closeOnSuccess;
	
	private const int MAX_FRIENDS = 1000;

	void Start()
	{
		InputField.onSubmit.AddListener(HandleSubmitInput);
	}

	void Close()
	{
		Destroy(gameObject);
	}

	public void HandleSubmitInput(string s)
	{
		// A submit that arrives on the same frame Escape went down is treated as a cancel and only
		// logged, so leaving the field does not send an invite.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log("Escape Key");
		}
		else
		{
			AddFriend(s);
		}
	}

	public void PrepopulateFriendName(string s)
	{
		// An empty name leaves the field editable and closeOnSuccess false.
		if (s.Length < 1)
			return;

		InputField.text = s;
		InputField.interactable = false;
		closeOnSuccess = true;
	}

	public void OnClickAdd()
	{
	    PlaySound("Sound/Common/ClickSound");
	    
		string name = InputField.text;
		AddFriend(name);
	}
	
	public void OnClickClose()
	{
	    PlaySound("Sound/Common/ClickSound");

	    Close();
	}

	private void AddFriend(string friendName)
	{
		friendName = friendName.Trim();

		bool isValid = true;
		string title = l10n("GUI_FRIEND_REQUEST_FAILED");
		string message = string.Empty;

		// Length is checked after trimming, so "  ab  " counts as 2 and fails. The length message
		// is shown only if no check below also fails, since each of them overwrites message.
		if (friendName.Length < 3 || friendName.Length > 20)
		{
			message = l10n("GUI_ERROR_REG_USERNAME_LENGTH");
			isValid = false;
		}

		if (IsMe(friendName))
		{
			message = l10n("GUI_FRIEND_CANNOT_FRIEND_SELF");
			isValid = false;
		}
		else if (AtMaxFriends())
		{
			message = l10n("FriendLimitReached");
			isValid = false;
		}
		else if (IsFriend(friendName))
		{
			message = l10n("GUI_FRIEND_ALREADY_FRIENDED").Replace("%name%", friendName.ToUpper());
			isValid = false;
		}
		else if (IsRecentlyRequestedFriend(friendName))
		{
			message = l10n("GUI_FRIEND_INVITE_PENDING").Replace("%name%", friendName.ToUpper());
			isValid = false;
		}

		if (isValid)
		{
			Debug.LogFormat("Requesting add new friend: {0}", friendName);
			GlobalServiceLocator.FriendService.InviteFriend(friendName);
			InputField.text = string.Empty;

			OnSuccess();

			if (closeOnSuccess)
			{
				Close();
			}
		}
		else
		{
			PlaySound("Sound/Common/Error");
			ShowDialog(title, message, DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
		}
	}

	private bool IsMe(string friendName)
	{
		return (GlobalServiceLocator.UserService.UserInfo.Username.ToLower() == friendName.ToLower());
	}

	private bool AtMaxFriends()
	{
		return (GlobalServiceLocator.FriendService.Friends.Count >= MAX_FRIENDS);
	}

	private bool IsFriend(string friendName)
	{
		Friend existingFriend = GlobalServiceLocator.FriendService.Friends.Find((Friend s) => s.UserName.ToLower() == friendName.ToLower());
		return (existingFriend != null);
	}

	private bool IsRecentlyRequestedFriend(string friendName)
	{
		return GlobalServiceLocator.FriendService.RecentFriendRequests.Contains(friendName.ToLower());
	}
}
