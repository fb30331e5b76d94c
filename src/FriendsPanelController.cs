/*
 * The friends side panel of the home scene, with two views: the notifications (view 0) and the
 * friends list (view 1). ShowView opens the panel on the given view and hides the other one.
 * The views are plain objects, so the controllers that feed them keep running while hidden.
 * A friend chosen in the friends list opens in the chat panel. The server's answer to the user's
 * own friend request is told here: a refused one in a dialog, an accepted one goes on the recently
 * invited list, so that the add friend popup knows it is pending.
 */
using UnityEngine;

public class FriendsPanelController : UIController
{
    public const int NOTIFICATIONS_VIEW = 0;
    public const int FRIENDS_VIEW = 1;

    public GameObject NotificationsView;
    public GameObject FriendsView;
    public FriendsListController FriendsList;
    public FriendChatPanelController ChatPanel;

    void Start()
    {
        FriendsList.OnItemChosen += (index, friend) => ChatPanel.Friend = friend;
        GlobalServiceLocator.FriendService.OnAddFriendRequest += HandleOnAddFriendRequest;
    }

    void OnDestroy()
    {
        GlobalServiceLocator.FriendService.OnAddFriendRequest -= HandleOnAddFriendRequest;
    }

    public void ShowView(int view)
    {
        gameObject.SetActive(true);

        if (NotificationsView != null)
        {
            NotificationsView.SetActive(view == NOTIFICATIONS_VIEW);
        }

        if (FriendsView != null)
        {
            FriendsView.SetActive(view == FRIENDS_VIEW);
        }
    }

    private void HandleOnAddFriendRequest(bool success)
    {
        IFriendService friendService = GlobalServiceLocator.FriendService;
        if (success)
        {
            friendService.AddFriendToRecentlyInvitedList(friendService.GetMostRecentFriendInvitedUserName());
        }
        else
        {
            PlaySound("Sound/Common/Error");
            ShowDialog(l10n("GUI_FRIEND_REQUEST_FAILED"), DialogDetails.IconType.ERROR).AutoClose();
        }
        friendService.ClearMostRecentFriendInvitedUserName();
    }
}
