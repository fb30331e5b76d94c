/*
 * The friends and party service as the screens see it: the friend, request, party and invite
 * lists, the party state, the operations FriendService carries out, and the events it raises
 * through the RaiseOn* helpers.
 */
using System.Collections.Generic;

/// <summary>
/// Holds the friend and party state that screens read and the events they subscribe to; subclasses
/// fill the lists and flags through the protected setters and fields, and announce changes through
/// the RaiseOn helpers.
/// </summary>
public abstract class IFriendService
{
	// Observer Pattern-Required Events
	public event System.Action<List<Friend>> OnFriendsList = delegate { };
	/// <summary>
	/// Each event starts with an empty delegate, so raising it with no subscribers calls that no-op
	/// instead of throwing on a null delegate, and the helpers below need no null check.
	/// </summary>
	public event System.Action<Friend> OnFriendAdded = delegate { };
	public event System.Action<Friend> OnFriendRemoved = delegate { };
	public event System.Action<Friend> OnFriendUpdated = delegate { };
	public event System.Action<Friend, FriendChatMessage> OnFriendChatMessage = delegate { };
	/// <summary>
	/// Carries whether sending a friend request succeeded, as passed to RaiseOnAddFriendRequest.
	/// </summary>
	public event System.Action<bool> OnAddFriendRequest = delegate { };
	public event System.Action<FriendRequest> OnRemoveFriendRequest = delegate { };
	public event System.Action<List<FriendRequest>> OnReceivedFriendRequests = delegate { };
	public event System.Action<PartyMember> OnAddPartyMember = delegate { };
	public event System.Action<PartyMember> OnUpdatePartyMember = delegate { };
	public event System.Action<PartyMember> OnPartyMemberLeft = delegate { };
	public event System.Action<PartyMember> OnPartyMemberKicked = delegate { };
	/// <summary>
	/// Names the member who became host; whether that is this user is reported separately, by
	/// OnUpdateYouArePartyHost.
	/// </summary>
	public event System.Action<PartyMember> OnNewPartyHost = delegate { };
	public event System.Action<PartyMember> OnPartyMemberHasInvitePower = delegate { };
	public event System.Action<List<PartyMember>> OnReceivedPartyMembers = delegate { };
	public event System.Action<List<PartyMemberInvite>> OnReceivedPartyMemberInvites = delegate { };
	public event System.Action<PartyMemberInvite> OnPartyMemberInviteUpdated = delegate { };
	/// <summary>
	/// Carries no data, so a handler that wants the current invites reads PartyMemberInvites.
	/// </summary>
	public event System.Action OnPartyMemberInvitesChanged = delegate { };
	public event System.Action OnPartyMembersChanged = delegate { };
	public event System.Action OnKickedFromParty = delegate { };
	public event System.Action OnRemovedKick = delegate { };
	public event System.Action OnPartyJoinFailed = delegate { };
	/// <summary>
	/// The bool is the new in-party state; OnUpdateYouArePartyHost below carries the new host flag
	/// the same way.
	/// </summary>
	public event System.Action<bool> OnPartyStatusChanged = delegate { };
	public event System.Action<bool> OnUpdateYouArePartyHost = delegate { };
	public event System.Action<bool> OnUpdateYouHavePartyInvite = delegate { };
	public event System.Action<int> OnPartyLobbyTypeChanged = delegate { };
	/// <summary>
	/// The arguments are brand, game mode and a result value, in that order, as
	/// RaiseOnHostSetPartyConfigs passes them.
	/// </summary>
	public event System.Action<int, int, int> OnHostSetPartyConfigs = delegate { };
	public event System.Action<PartyChatMessageData> OnPartyChatMessage = delegate { };
	public event System.Action<PartyResponse> OnPartyResponseSent = delegate { };
	public event System.Action<PartyInvite> OnAddPartyInvite = delegate { };
	public event System.Action<PartyInvite> OnRemovePartyInvite = delegate { };

	/// <summary>
	/// Backing fields of the read-only InParty, IAmPartyHost and IHavePartyInvitePower; writing one
	/// raises no event by itself, so screens learn of a change only through an event such as
	/// OnPartyStatusChanged or OnUpdateYouArePartyHost.
	/// </summary>
	protected bool inParty_;
	protected bool IAmPartyHost_;
	protected bool IHavePartyInvitePower_;
	/// <summary>
	/// KickedNotifications returns this same list, not a copy, so entries added or removed through
	/// it change this state directly.
	/// </summary>
	protected List<KickedFromPartyNotificationListData> kickedNotifications_ = new List<KickedFromPartyNotificationListData>();

	/// <summary>
	/// Each list starts empty and its getter hands out the live instance; if a subclass replaces a
	/// list through the protected setter, anyone still holding the old reference keeps a list that
	/// no longer updates.
	/// </summary>
	public List<Friend> Friends { get; protected set; } = new List<Friend>();
	public List<FriendRequest> FriendRequests { get; protected set; } = new List<FriendRequest>();
	/// <summary>
	/// Holds usernames as plain strings, not FriendRequest objects.
	/// </summary>
	public List<string> RecentFriendRequests { get; protected set; } = new List<string>();
	public List<PartyMember> PartyMembers { get; protected set; } = new List<PartyMember>();
	public List<PartyMemberInvite> PartyMemberInvites { get; protected set; } = new List<PartyMemberInvite>();
	public List<PartyInvite> PartyInvites { get; protected set; } = new List<PartyInvite>();
	public List<PartyChatMessageData> PartyChatMessages { get; protected set; } = new List<PartyChatMessageData>();
	/// <summary>
	/// Has no initializer, so it is null until a subclass assigns an invite.
	/// </summary>
	public PartyInvite PendingPartyInvite { get; protected set; }
	/// <summary>
	/// Unlike the other state here, its setter is public, so any caller may change it.
	/// </summary>
	public GameMode GameMode { get; set; }

	public List<KickedFromPartyNotificationListData> KickedNotifications
	{
		get { return kickedNotifications_; }
	}

	public bool InParty
	{
		get { return inParty_; }
	}

	public bool IAmPartyHost
	{
		get { return IAmPartyHost_; }
	}

	public bool IHavePartyInvitePower
	{
		get { return IHavePartyInvitePower_; }
	}

	/// <summary>
	/// C# lets only the declaring class invoke an event, so subclasses raise them through these
	/// helpers; handlers run synchronously in subscription order, and one that throws stops the
	/// rest and passes the exception back to the caller.
	/// </summary>
	protected void RaiseOnFriendsList(List<Friend> friends) { OnFriendsList(friends); }
	protected void RaiseOnFriendAdded(Friend friend) { OnFriendAdded(friend); }
	protected void RaiseOnFriendRemoved(Friend friend) { OnFriendRemoved(friend); }
	protected void RaiseOnFriendUpdated(Friend friend) { OnFriendUpdated(friend); }
	protected void RaiseOnFriendChatMessage(Friend friend, FriendChatMessage message) { OnFriendChatMessage(friend, message); }
	protected void RaiseOnAddFriendRequest(bool success) { OnAddFriendRequest(success); }
	protected void RaiseOnRemoveFriendRequest(FriendRequest request) { OnRemoveFriendRequest(request); }
	/// <summary>
	/// Handlers receive the caller's list object itself; this helper makes no copy.
	/// </summary>
	protected void RaiseOnReceivedFriendRequests(List<FriendRequest> requests) { OnReceivedFriendRequests(requests); }
	protected void RaiseOnAddPartyMember(PartyMember member) { OnAddPartyMember(member); }
	protected void RaiseOnUpdatePartyMember(PartyMember member) { OnUpdatePartyMember(member); }
	protected void RaiseOnPartyMemberLeft(PartyMember member) { OnPartyMemberLeft(member); }
	protected void RaiseOnPartyMemberKicked(PartyMember member) { OnPartyMemberKicked(member); }
	protected void RaiseOnNewPartyHost(PartyMember member) { OnNewPartyHost(member); }
	protected void RaiseOnPartyMemberHasInvitePower(PartyMember member) { OnPartyMemberHasInvitePower(member); }
	protected void RaiseOnReceivedPartyMembers(List<PartyMember> members) { OnReceivedPartyMembers(members); }
	protected void RaiseOnReceivedPartyMemberInvites(List<PartyMemberInvite> invites) { OnReceivedPartyMemberInvites(invites); }
	protected void RaiseOnPartyMemberInviteUpdated(PartyMemberInvite invite) { OnPartyMemberInviteUpdated(invite); }
	protected void RaiseOnPartyMemberInvitesChanged() { OnPartyMemberInvitesChanged(); }
	protected void RaiseOnPartyMembersChanged() { OnPartyMembersChanged(); }
	protected void RaiseOnKickedFromParty() { OnKickedFromParty(); }
	protected void RaiseOnRemovedKick() { OnRemovedKick(); }
	protected void RaiseOnPartyJoinFailed() { OnPartyJoinFailed(); }
	protected void RaiseOnPartyStatusChanged(bool inParty) { OnPartyStatusChanged(inParty); }
	protected void RaiseOnUpdateYouArePartyHost(bool isHost) { OnUpdateYouArePartyHost(isHost); }
	protected void RaiseOnPartyLobbyTypeChanged(int lobbyType) { OnPartyLobbyTypeChanged(lobbyType); }
	protected void RaiseOnHostSetPartyConfigs(int brand, int gameMode, int result) { OnHostSetPartyConfigs(brand, gameMode, result); }
	protected void RaiseOnPartyChatMessage(PartyChatMessageData message) { OnPartyChatMessage(message); }
	protected void RaiseOnPartyResponseSent(PartyResponse response) { OnPartyResponseSent(response); }
	protected void RaiseOnAddPartyInvite(PartyInvite invite) { OnAddPartyInvite(invite); }
	protected void RaiseOnRemovePartyInvite(PartyInvite invite) { OnRemovePartyInvite(invite); }

	public abstract void ClearLists();
	public abstract void InviteFriend(string name);
	public abstract void RemoveFriend(Friend friend);
	public abstract void AcceptFriendRequest(FriendRequest request);
	public abstract void DeclineFriendRequest(FriendRequest request);
	public abstract void SendFriendMessage(Friend friend, string message);
	public abstract FriendConversation GetFriendConversation(Friend friend);
	public abstract void MarkFriendConversationAsRead(Friend friend);
	public abstract int GetNumberOfUnreadMessages(Friend friend);
	public abstract int GetTotalNumberOfUnreadMessages();
	public abstract void AddFriendToRecentlyInvitedList(string username);
	public abstract string GetMostRecentFriendInvitedUserName();
	public abstract void ClearMostRecentFriendInvitedUserName();
	public abstract void CreateParty();
	public abstract void InvitePlayerToParty(string username);
	/// <summary>
	/// The notifications list passes PartyResponse.Loading when the user accepts and
	/// PartyResponse.Deny when they decline.
	/// </summary>
	public abstract void SendPartyInviteResponse(PartyInvite invite, PartyResponse response);
	public abstract void LeaveParty();
	public abstract void Kick(PartyMember member);
	public abstract void GiveHost(PartyMember member);
	public abstract void GiveInvitePermissions(PartyMember member);
	/// <summary>
	/// The brand and gameMode parameters line up with the first two arguments of
	/// OnHostSetPartyConfigs.
	/// </summary>
	public abstract void HostSetPartyConfig(int brand, int gameMode);
	public abstract void StartPartyGame(int gameMode);
	public abstract void ResetParty();
	public abstract void RemoveKick();
}
