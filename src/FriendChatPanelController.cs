/*
 * Shows the chat panel for one friend, sending typed messages through the friend service and
 * offering to remove that friend. Setting Friend fills in the name, points the conversation list
 * at the friend and clears the input. Updates from the friend service turn input on or off as the
 * friend's status changes. The subscription is made in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FriendChatPanelController : UIController
{

	public TextMeshProUGUI PlayerName;
    public TMP_InputField chatInput;
    public FriendConversationListController ListController;

	protected Friend friend_;

    public System.Action OnRequestRemoveFriend = () => { };

    void Start()
    {
        chatInput.onSubmit.AddListener(HandleOnSubmit);
        GlobalServiceLocator.FriendService.OnFriendUpdated +=(OnFriendUpdated);
    }

    void OnDestroy()
    {
        GlobalServiceLocator.FriendService.OnFriendUpdated -= OnFriendUpdated;
    }

    void OnFriendUpdated(Friend friend)
    {
        // Only updates for the friend being shown matter. Going offline also discards any
        // half-typed text.
        if(friend == friend_)
        {
            if (friend_.Status == ActivityStatus.Offline)
            {
                chatInput.text = string.Empty;
            }

            SetInputTextIsInteractable();
        }
    }

    public void HandleClickFriendActionsButton()
    {
        PlaySound("Sound/Common/ClickSound");

        DialogController dialog = ShowDialog(l10n("GUI_FRIEND_BUTTON_REMOVE"), l10n("GUI_FRIEND_REMOVE_DIALOG").Replace("%name%", friend_.UserName), DialogDetails.IconType.QUESTION, DialogDetails.Preset.OK_CANCEL);
        dialog.AutoClose();
        dialog.OnButtonActivated += (button) =>
        {
            // Only button index 1 of the OK/Cancel dialog removes the friend.
            if (button == 1)
            {
                RemoveFriend();
            }
        };
    }

    private void RemoveFriend()
    {
        // Listeners are notified before the service call, and are notified even when no friend is
        // set.
        OnRequestRemoveFriend();

        if (friend_ != null)
        {
            GlobalServiceLocator.FriendService.RemoveFriend(friend_);
        }
    }

    public void HandleOnEndEdit(string text)
    {
        // An edit that ends in a cancel does not send.
        if (chatInput.wasCanceled)
        {
            return;
        }

        HandleOnSubmit(text);
    }

	public void HandleOnSubmit(string text)
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log("Escape Key");
		}
		else
		{
            Debug.Log("Messaged this: " + text);
            // Text for an offline friend is not sent, and only an error sound plays. The field is
            // cleared in both cases.
            if (friend_.Status != ActivityStatus.Offline)
            {
                GlobalServiceLocator.FriendService.SendFriendMessage(friend_, text);
            }
            else
            {
                PlaySound("Sound/Common/Error");
            }
            chatInput.text = "";
		}
	}

	public Friend Friend
	{
		get
		{
			return friend_;
		}
		set
		{
			// Assigning the same friend again does nothing, so the field keeps its text.
			if (friend_ != value)
			{
				friend_ = value;
				Invalidate();
			}
		}
	}

	private void Invalidate()
	{
		if (friend_ == null)
		{
			return;
		}
		PlayerName.text = friend_.UserName;

        ListController.SetFriend(friend_);
        chatInput.text = "";

        SetInputTextIsInteractable();
    }

    private void SetInputTextIsInteractable()
    {
        // dont enable chat input when friend is offline
        chatInput.interactable = friend_.Status != ActivityStatus.Offline;
    }
}
