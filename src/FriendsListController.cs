using System.Collections.Generic;
using UnityEngine;

public class FriendsListController : ListController<Friend>
{
    public FriendsNotificationController FriendsNotificationController;
    public FriendListItem FriendListItemTemplate;

    private DisplayListSorter<ListItem<Friend>> listItemSorter;

    private Friend activeFriend_;

    private FriendsListController()
    {
        listItemSorter = new DisplayListSorter<ListItem<Friend>>(listItems, FriendListItemComparer);
    }

    public Friend ActiveFriend
    {
        get { return activeFriend_; }
        set
        {
            activeFriend_ = value;
            listItemSorter.Sort();
        }
    }

    void Start()
    {
        HandleOnFriendsList(GlobalServiceLocator.FriendService.Friends);

        GlobalServiceLocator.FriendService.OnFriendsList += HandleOnFriendsList;
        GlobalServiceLocator.FriendService.OnFriendUpdated += HandleOnFriendUpdated;
        GlobalServiceLocator.FriendService.OnFriendAdded += HandleOnFriendAdded;
        GlobalServiceLocator.FriendService.OnFriendRemoved += HandleOnFriendRemoved;

        FriendsNotificationController.OnNotificationsUpdated += OnNotificationsUpdated;
    }

    void OnDestroy()
    {
        GlobalServiceLocator.FriendService.OnFriendsList -= HandleOnFriendsList;
        GlobalServiceLocator.FriendService.OnFriendUpdated -= HandleOnFriendUpdated;
        GlobalServiceLocator.FriendService.OnFriendAdded -= HandleOnFriendAdded;
        GlobalServiceLocator.FriendService.OnFriendRemoved -= HandleOnFriendRemoved;
    }

    private void OnNotificationsUpdated()
    {
        foreach (ListItem<Friend> item in listItems)
        {
            FriendListItem friendItem = item as FriendListItem;
            friendItem.NotificationCount = GlobalServiceLocator.FriendService.GetNumberOfUnreadMessages(friendItem.Data);
        }

        listItemSorter.Sort();
    }

    void HandleOnFriendsList(List<Friend> friends)
    {
		SetListData(friends, FriendListItemTemplate);
        listItemSorter.Sort();
    }

    void HandleOnFriendUpdated(Friend friend)
    {
        UpdateListItem(f => f.AccountId == friend.AccountId, friend);
        listItemSorter.Sort();
    }

    void HandleOnFriendAdded(Friend friend)
    {
        AddListItem(Instantiate(FriendListItemTemplate), friend);
        listItemSorter.Sort();
        GlobalServiceLocator.FriendService.RecentFriendRequests.Remove(friend.UserName.ToLower());
    }

    void HandleOnFriendRemoved(Friend friend)
    {
        RemoveListItem(friend);
    }

    private int FriendListItemComparer(ListItem<Friend> x, ListItem<Friend> y)
    {
        Friend left = x.Data;
        Friend right = y.Data;

        int statusCompare = left.Status.GetSortingValue() - right.Status.GetSortingValue();
        if (statusCompare != 0)
        {
            return statusCompare;
        }

        int notifCompare = GlobalServiceLocator.FriendService.GetNumberOfUnreadMessages(right) - GlobalServiceLocator.FriendService.GetNumberOfUnreadMessages(left);
        if (notifCompare != 0)
        {
            return notifCompare;
        }

        return left.UserName.CompareTo(right.UserName);
    }
}
