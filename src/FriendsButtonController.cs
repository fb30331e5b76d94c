using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FriendsButtonController : UIController
{
    public NotificationBubble notificationBubble;
    public FriendsNotificationController notificationController;

    // Use this for initialization
    void Start()
    {
        if (notificationController != null)
        {
            Invalidate();
            notificationController.OnNotificationsUpdated += Invalidate;
        }
    }

    void Invalidate()
    {
        if (notificationBubble != null)
        {
            notificationBubble.Amount = GlobalServiceLocator.FriendService.GetTotalNumberOfUnreadMessages() + GlobalServiceLocator.FriendService.PartyInvites.Count + GlobalServiceLocator.FriendService.FriendRequests.Count + GlobalServiceLocator.FriendService.KickedNotifications.Count;
        }
    }
}
