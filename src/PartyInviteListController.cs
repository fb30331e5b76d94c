/*
 * Keeps a list of party invites in step with the friend service. It does a full reload on Start
 * and on each enable, appends batches from OnReceivedPartyMemberInvites, and applies single-invite
 * updates.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyInviteListController : ListController<PartyMemberInvite>
{
    public PartyMemberInviteListItem ItemTemplate;

	void Start()
	{
		// OnEnable runs before Start on first activation and loads the same invites, so clearing
		// here avoids listing them twice.
		Clear();

		AddListeners();

		AddListData(GlobalServiceLocator.FriendService.PartyMemberInvites, ItemTemplate);
	}

	void OnDestroy()
	{
		RemoveListeners();
	}

	void AddListeners()
	{
		GlobalServiceLocator.FriendService.OnReceivedPartyMemberInvites += HandleOnReceivedPartyMemberInvites;
		GlobalServiceLocator.FriendService.OnPartyMemberInviteUpdated += HandleOnPartyMemberInviteUpdated;
	}

	void RemoveListeners()
	{
		GlobalServiceLocator.FriendService.OnReceivedPartyMemberInvites -= HandleOnReceivedPartyMemberInvites;
		GlobalServiceLocator.FriendService.OnPartyMemberInviteUpdated -= HandleOnPartyMemberInviteUpdated;
	}

	void OnEnable()
	{
		Clear();

		AddListData(GlobalServiceLocator.FriendService.PartyMemberInvites, ItemTemplate);
	}

	void HandleOnReceivedPartyMemberInvites(List<PartyMemberInvite> list)
	{
		AddListData(list, ItemTemplate);
	}

	void HandleOnPartyMemberInviteUpdated(PartyMemberInvite partyMemberInvite)
	{
		// Matches by exact, case-sensitive username. A matched item whose held status is one of
		// the listed end states is removed and the incoming invite added anew; any other match is
		// updated in place, and an unmatched invite is appended.
		ListItem<PartyMemberInvite> listItem = listItems.Find(s => s.Data.Username == partyMemberInvite.Username);

		if (listItem != null)
		{
            if (listItem.Data.Status == PartyMemberInviteStatus.Canceled ||
                listItem.Data.Status == PartyMemberInviteStatus.Denied ||
                listItem.Data.Status == PartyMemberInviteStatus.Failed ||
                listItem.Data.Status == PartyMemberInviteStatus.Locale ||
                listItem.Data.Status == PartyMemberInviteStatus.NoCoven ||
                listItem.Data.Status == PartyMemberInviteStatus.Left ||
				listItem.Data.Status == PartyMemberInviteStatus.Kicked)
			{
				RemoveListItem(listItem);
			}
			else
			{
				InvalidateListItemData(partyMemberInvite);
				return;
			}
		}

		AddListData(partyMemberInvite, ItemTemplate);
	}
}
