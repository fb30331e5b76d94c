/*
 * The friends side panel of the home scene, with two views: the notifications (view 0) and the
 * friends list (view 1). ShowView opens the panel on the given view and hides the other one.
 * The views are plain objects, so the controllers that feed them keep running while hidden.
 * A friend chosen in the friends list opens in the chat panel.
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
}
