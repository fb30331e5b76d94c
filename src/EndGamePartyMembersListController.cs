/*
 * Builds the end-of-game party list from the game service's active end-game data each time it is
 * enabled, with rows ordered by position. Status events from the game service update the matching
 * member's data and row, then resort the rows. Each row's add-friend request opens an add-friend
 * popup with the account name filled in.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndGamePartyMembersListController : ListController<EndGamePartyMemberInfo>
{
    public EndGamePartyMemberListItem EndGamePartyMemberListItemTemplate;
    public RectTransform popupsContainer;

    public AddFriendPopupController addFriendPanelPrefab;

    EndGameData endGameData_;
    DisplayListSorter<ListItem<EndGamePartyMemberInfo>> listItemSorter;

    /// <summary>
    /// The setter resorts the rows each time a value is assigned.
    /// </summary>
    EndGamePartyMemberInfo activePartyMember_;
    public EndGamePartyMemberInfo ActivePartyMember
    {
        get
        {
            return activePartyMember_;
        }
        set
        {
            activePartyMember_ = value;
            listItemSorter.Sort();
        }
    }

    EndGamePartyMembersListController ()
    {
        // The sorter is created once, over listItems, with the position comparer below.
        listItemSorter = new DisplayListSorter<ListItem<EndGamePartyMemberInfo>>(listItems, EndGamePartyMemberListItemComparer);
    }

    void Start () 
    {
    }

    void OnEnable ()
    {
        // Clearing first makes each enable rebuild the rows from the current end-game data instead
        // of adding to the old rows.
        Clear();

        endGameData_ = GlobalServiceLocator.GameService.ActiveEndGameData;
        HandleOnEndGamePartyMembersList(endGameData_.PartyMemberList);

        // Subscribed on enable and removed on disable, so a disabled list ignores status changes.
        GlobalServiceLocator.GameService.OnEndGamePartyMemberStatusChanged += HandleOnEndGamePartyMemberUpdated;
    }

    void OnDisable()
    {
        GlobalServiceLocator.GameService.OnEndGamePartyMemberStatusChanged -= HandleOnEndGamePartyMemberUpdated;
    }

    void HandleOnEndGamePartyMembersList (List<EndGamePartyMemberInfo> partyMembers)
    {
        SetListData(partyMembers, EndGamePartyMemberListItemTemplate);
        listItemSorter.Sort();

        foreach (ListItem<EndGamePartyMemberInfo> listItem in listItems)
        {
            EndGamePartyMemberListItem partyMemberListItem = (EndGamePartyMemberListItem)listItem;
            // Handlers are attached after SetListData creates the rows, one per row, and route to
            // the popup below.
            partyMemberListItem.OnAddFriendClicked += HandleOnAddFriendClicked;
        }
    }

    void HandleOnEndGamePartyMemberUpdated (int position, EndGamePartyMemberStatus status)
    {
        // Positions not found in the list are ignored; a match gets its new status, its row is
        // updated, and the rows are resorted.
        EndGamePartyMemberInfo partyMember = GetListData().Find((p) => {
            return p.Position == position;
        });

        if (partyMember != null)
        {
            partyMember.UserStatus = status;
            UpdateListItem((f) => {
                return f.Position == position;
            }, partyMember);
            listItemSorter.Sort();
        }
    }

    private int EndGamePartyMemberListItemComparer(ListItem<EndGamePartyMemberInfo> x, ListItem<EndGamePartyMemberInfo> y) 
    {
        EndGamePartyMemberInfo xData = x.Data;
        EndGamePartyMemberInfo yData = y.Data;

        // Sorts ascending by position, so positions 2, 0, 1 become 0, 1, 2.
        return xData.Position.CompareTo(yData.Position);
    }

    void HandleOnAddFriendClicked(string accountName)
    {
        PlaySound("Sound/Common/ClickSound");
        
        // An empty name opens no popup, although the click sound has already played.
        if (accountName.Length < 1)
        {
            return;
        }

        AddFriendPopupController popup = CreatePrefab<AddFriendPopupController>(addFriendPanelPrefab, popupsContainer);
        popup.PrepopulateFriendName(accountName);
    }
}
