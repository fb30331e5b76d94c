/*
 * Keeps a list of party-member rows in step with the friend service. Start waits for services,
 * builds the list from FriendService.PartyMembers and subscribes to the service's party events,
 * and OnDestroy unsubscribes. Additions, updates, departures and kicks each touch a single row. A
 * fresh member list, a change of host or a general members-changed event rebuilds every row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PartyPlayersList : ListController<PartyMember> {

	public PartyMemberListItem ListItemTemplate;

    private IEnumerator Start() {
        yield return new WaitForServiceInitialization();
        RebuildList();
        AddListeners();
    }

    /// <summary>
    /// Rebuilds from the current service state each time the list is shown again.
    /// </summary>
    private void OnEnable() {
        RebuildList();
    }

    private void OnDestroy() {
        RemoveListeners();
    }

    private void AddListeners() {
        GlobalServiceLocator.FriendService.OnReceivedPartyMembers += HandleOnReceivedPartyMembers;
        GlobalServiceLocator.FriendService.OnAddPartyMember += HandleOnAddPartyMember;
        GlobalServiceLocator.FriendService.OnUpdatePartyMember += HandleOnUpdatePartyMember;
        GlobalServiceLocator.FriendService.OnPartyMemberLeft += HandleOnPartyMemberLeft;
        GlobalServiceLocator.FriendService.OnPartyMemberKicked += HandleOnPartyMemberKicked;
        GlobalServiceLocator.FriendService.OnUpdateYouArePartyHost += HandleOnUpdateYouArePartyHost;
        GlobalServiceLocator.FriendService.OnPartyMembersChanged += HandleOnPartyMembersChanged;
    }

    private void RemoveListeners() {
        // Guarded because the service may already be gone when this object is destroyed.
        if (GlobalServiceLocator.FriendService != null) {
            GlobalServiceLocator.FriendService.OnReceivedPartyMembers -= HandleOnReceivedPartyMembers;
            GlobalServiceLocator.FriendService.OnAddPartyMember -= HandleOnAddPartyMember;
            GlobalServiceLocator.FriendService.OnUpdatePartyMember -= HandleOnUpdatePartyMember;
            GlobalServiceLocator.FriendService.OnPartyMemberLeft -= HandleOnPartyMemberLeft;
            GlobalServiceLocator.FriendService.OnPartyMemberKicked -= HandleOnPartyMemberKicked;
            GlobalServiceLocator.FriendService.OnUpdateYouArePartyHost -= HandleOnUpdateYouArePartyHost;
            GlobalServiceLocator.FriendService.OnPartyMembersChanged -= HandleOnPartyMembersChanged;
        }
    }

    void HandleOnReceivedPartyMembers(List<PartyMember> members) {
        RebuildList();
    }

    /// <summary>
    /// Clears all rows before adding, so repeated rebuilds never duplicate members. Row order
    /// follows the service's list.
    /// </summary>
    private void RebuildList() {
        this.Clear();
        List<PartyMember> orderedMembers = GlobalServiceLocator.FriendService.PartyMembers;

	    AddListData(orderedMembers, this.ListItemTemplate);
    }

    private void HandleOnUpdatePartyMember(PartyMember partyMember) {
        InvalidateListItemData(partyMember);
    }

    /// <summary>
    /// Leaving and being kicked are handled the same way, by removing the member's row.
    /// </summary>
    private void HandleOnPartyMemberLeft(PartyMember partyMember) {
        RemoveListItem(partyMember);
    }

    private void HandleOnAddPartyMember(PartyMember partyMember) {
	    AddListData(partyMember, this.ListItemTemplate);
    }

    private void HandleOnPartyMemberKicked(PartyMember partyMember) {
        RemoveListItem(partyMember);
    }

    /// <summary>
    /// Which rows may show the host-only action panel depends on who is host, so every row is
    /// rebuilt rather than one being updated.
    /// </summary>
    private void HandleOnUpdateYouArePartyHost(bool IAmPartyHost) {
        RebuildList();
    }

    private void HandleOnPartyMembersChanged() {
        RebuildList();
    }
}
