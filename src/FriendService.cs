/*
 * Keeps the client's view of friends, friend requests, direct chats and parties in step with the
 * server through a network service. The constructor maps each server message type to a handler.
 * Outgoing actions mostly just send a message, and the matching handler later updates the
 * collections and raises events for listeners. Accepting a friend request takes two steps: the
 * request waits in a pending list until the server confirms it. Joining, creating or leaving a
 * party goes through SetInParty, which rebuilds the member list. Usernames are compared without
 * regard to case by lowering both sides.
 */
using Client.Friend;
using Client.Global;
using Client.Home;
using Client.Lobby;
using Server;
using MessageType = Server.MessageType;
using BaseMessage = Server.BaseMessage;
using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using UnityEngine;

public class FriendService : IFriendService
{
    /// <summary>
    /// Used both to send every outgoing request and to deliver the incoming messages that the
    /// handlers registered in the constructor act on.
    /// </summary>
    private INetworkService networkService_;

    /// <summary>
    /// Filled by HandleOnUserInformation; SetInParty(true) uses it as the name of the local host
    /// member, so a party created before that message arrives shows the initial text.
    /// </summary>
    private string Username_ = "Uninitialized";

    /// <summary>
    /// Set by InviteFriend before its message is sent, and kept until
    /// ClearMostRecentFriendInvitedUserName runs.
    /// </summary>
    string mostRecentFriendInvitedUserName = string.Empty;
    /// <summary>
    /// FriendConversations and ConversationData always gain and lose a friend together
    /// (AddFriendMessage, RemoveFriendFromList), so a conversation always has unread-count data.
    /// </summary>
    Dictionary<Friend, FriendConversation> FriendConversations = new Dictionary<Friend, FriendConversation>();
    Dictionary<Friend, FriendConversationData> ConversationData = new Dictionary<Friend, FriendConversationData>();
    /// <summary>
    /// Index from account id to friend, rebuilt by HandleFriendList and kept in step by
    /// AddFriendToList and RemoveFriendFromList; incoming chat messages are resolved through it.
    /// </summary>
    Dictionary<int, Friend> FriendsById = new Dictionary<int, Friend>();
    /// <summary>
    /// Requests this client has accepted but the server has not yet confirmed;
    /// HandleConfirmFriendRequest matches them by account id.
    /// </summary>
    List<FriendRequest> PendingFriendRequests = new List<FriendRequest>();

    public FriendService(INetworkService networkService)
    {
        networkService_ = networkService;

        // Each handler casts the incoming BaseMessage to the concrete type for its message type,
        // so the pairing here must match what the server sends.
        networkService_.RegisterCallback(MessageType.FriendList, HandleFriendList);
        networkService_.RegisterCallback(MessageType.AddFriend, HandleAddFriend);
        networkService_.RegisterCallback(MessageType.RemoveFriend, HandleRemoveFriend);
        networkService_.RegisterCallback(MessageType.FriendsNewUsername, HandleFriendsNewUsername);
        networkService_.RegisterCallback(MessageType.FriendUpdate, HandleFriendUpdate);
        networkService_.RegisterCallback(MessageType.FriendMessage, HandleFriendMessage);

        networkService_.RegisterCallback(MessageType.AddFriendRequest, HandleAddFriendRequest);
        networkService_.RegisterCallback(MessageType.ConfirmFriendRequest, HandleConfirmFriendRequest);
        networkService_.RegisterCallback(MessageType.DeclinedFriendRequest, HandleDeclinedFriendRequest);
        networkService_.RegisterCallback(MessageType.FriendRequestNotification, HandleFriendRequestNotification);
        networkService_.RegisterCallback(MessageType.KickedMeFromParty, HandleKickedFromParty);
        networkService_.RegisterCallback(MessageType.HostSetPartyConfigs, HandleOnServerHostSetPartyConfigs);
        networkService_.RegisterCallback(MessageType.PartyInviteNotification, HandlePartyInviteNotification);
        networkService_.RegisterCallback(MessageType.PartyInvitePowerNotification, HandlePartyInvitePowerNotification);
        networkService_.RegisterCallback(MessageType.PartyInviteFailed, HandlePartyInviteFailed);
        networkService_.RegisterCallback(MessageType.PendingPartyInviteStatus, HandlePendingPartyInviteStatus);
        networkService_.RegisterCallback(MessageType.PartyMemberLeft, HandlePartyMemberLeft);
        networkService_.RegisterCallback(MessageType.YouArePartyHost, HandleYouArePartyHost);
        networkService_.RegisterCallback(MessageType.NewPartyHostNotification, HandleNewPartyHostNotification);
        networkService_.RegisterCallback(MessageType.YouHavePartyInvitePower, HandleYouHavePartyInvitePower);
        networkService_.RegisterCallback(MessageType.CreatePartyLobby, HandleCreatePartyLobby);
        networkService_.RegisterCallback(MessageType.LeaveParty, HandleLeaveParty);
        networkService_.RegisterCallback(MessageType.AcceptedPartyInvite, HandleAcceptedPartyInvite);
        networkService_.RegisterCallback(MessageType.PartyChatMessage, HandlePartyChat);
        networkService_.RegisterCallback(MessageType.PartyMemberKicked, HandlePartyMemberKicked);
        networkService_.RegisterCallback(MessageType.UserInformation, HandleOnUserInformation);
    }

    /// <summary>
    /// Empties every friend, request, conversation and party collection, skipping any that are
    /// null. It raises no events and leaves the party flags, PendingPartyInvite, Username_ and the
    /// most recent invited name unchanged.
    /// </summary>
    public override void ClearLists()
    {
        if (Friends != null)
        {
            Friends.Clear();
        }

        if (FriendRequests != null)
        {
            FriendRequests.Clear();
        }

        if (FriendConversations != null)
        {
            FriendConversations.Clear();
        }

        if (ConversationData != null)
        {
            ConversationData.Clear();
        }

        if (FriendsById != null)
        {
            FriendsById.Clear();
        }

        if (PendingFriendRequests != null)
        {
            PendingFriendRequests.Clear();
        }

        if (RecentFriendRequests != null)
        {
            RecentFriendRequests.Clear();
        }

        if (PartyInvites != null)
        {
            PartyInvites.Clear();
        }

        if (PartyMemberInvites != null)
        {
            PartyMemberInvites.Clear();
        }

        if (PartyMembers != null)
        {
            PartyMembers.Clear();
        }

        if (PartyChatMessages != null)
        {
            PartyChatMessages.Clear();
        }

        if (KickedNotifications != null)
        {
            KickedNotifications.Clear();
        }
    }

    /// <summary>
    /// Passes null as the fallback, so a friend who has never exchanged a message gets null rather
    /// than an empty conversation.
    /// </summary>
    public override FriendConversation GetFriendConversation(Friend friend)
    {
        return FriendConversations.GetValue(friend, null);
    }

    /// <summary>
    /// Only sends the request; the result comes back later through HandleAddFriendRequest, and a
    /// new friend through HandleAddFriend or HandleConfirmFriendRequest.
    /// </summary>
    public override void InviteFriend(string name)
    {
        mostRecentFriendInvitedUserName = name;
        networkService_.SendMessage(new FriendAddMessage(name));
    }

    public override string GetMostRecentFriendInvitedUserName()
    {
        return mostRecentFriendInvitedUserName;
    }

    public override void ClearMostRecentFriendInvitedUserName()
    {
        mostRecentFriendInvitedUserName = string.Empty;
    }

    /// <summary>
    /// The local lists are untouched here; the friend is dropped only when the server's
    /// RemoveFriend message reaches HandleRemoveFriend.
    /// </summary>
    public override void RemoveFriend(Friend friend)
    {
        networkService_.SendMessage(new FriendRemoveMessage(friend.AccountId, friend.UserName));
    }

    /// <summary>
    /// The request leaves FriendRequests at once but is parked in PendingFriendRequests, so that
    /// HandleConfirmFriendRequest can recover the username when the server confirms by account id.
    /// </summary>
    public override void AcceptFriendRequest(FriendRequest request)
    {
        networkService_.SendMessage(new FriendConfirmMessage(request.AccountId, request.UserName));

        FriendRequests.Remove(request);
        PendingFriendRequests.Add(request);
        RaiseOnRemoveFriendRequest(request);
    }

    /// <summary>
    /// Unlike accepting, nothing is kept pending, because no follow-up is needed from the server.
    /// </summary>
    public override void DeclineFriendRequest(FriendRequest request)
    {
        networkService_.SendMessage(new FriendDeclineMessage(request.AccountId));
        FriendRequests.Remove(request);
        RaiseOnRemoveFriendRequest(request);
    }

    /// <summary>
    /// A null invite is logged and ignored, and nothing is sent.
    /// </summary>
    public override void SendPartyInviteResponse(PartyInvite invite, PartyResponse response)
    {
        if (invite == null)
        {
            Debug.LogWarning("Party Invite was null in SendPartyInviteResponse.");
            return;
        }

        Debug.LogFormat("Sending party invite message: Party <b>{0}</b> | Host: <b>{1}</b> | Status <b>{2}</b>", invite.PartyId, invite.HostUsername, response);

        switch (response)
        {
            // Loading keeps the invite in PartyInvites and stores a fresh copy of its party id and
            // host as PendingPartyInvite, then reports the client as in a party before the server
            // has answered.
            case PartyResponse.Loading:
                PendingPartyInvite = new PartyInvite(invite.PartyId, invite.HostUsername);
                networkService_.SendMessage(new PartyResponseMessage(response, invite.PartyId));
                RaiseOnPartyStatusChanged(true);
                RaiseOnPartyResponseSent(response);
                break;

            // Accept clears the pending invite and removes it from the list but does not change
            // party status; HandleAcceptedPartyInvite sets that once the server replies.
            case PartyResponse.Accept:
                PendingPartyInvite = null;
                networkService_.SendMessage(new PartyResponseMessage(response, invite.PartyId));
                PartyInvites.Remove(invite);
                RaiseOnRemovePartyInvite(invite);
                RaiseOnPartyResponseSent(response);
                break;

            // Deny is the only response that also reports the client as out of a party.
            case PartyResponse.Deny:
                PendingPartyInvite = null;
                networkService_.SendMessage(new PartyResponseMessage(response, invite.PartyId));
                PartyInvites.Remove(invite);
                RaiseOnRemovePartyInvite(invite);
                RaiseOnPartyResponseSent(response);
                RaiseOnPartyStatusChanged(false);
                break;

            default:
                Debug.LogWarningFormat("Unrecognized response: {0}", response);
                break;
        }
    }

    public override void InvitePlayerToParty(string username)
    {
        networkService_.SendMessage(new PartyInviteMessage(username));
    }

    /// <summary>
    /// Sums the unread counters over all conversations; for example, friends with 2 and 3 unread
    /// messages give 5.
    /// </summary>
    public override int GetTotalNumberOfUnreadMessages()
    {
        int totalNumberOfUnreadMessages = 0;
        foreach (var conversationData in ConversationData)
        {
            totalNumberOfUnreadMessages += conversationData.Value.NumUnreadMessages;
        }
        return totalNumberOfUnreadMessages;
    }

    /// <summary>
    /// A friend without conversation data counts as 0 unread.
    /// </summary>
    public override int GetNumberOfUnreadMessages(Friend friend)
    {
        FriendConversationData conversationData = ConversationData.GetValue(friend, null);
        return conversationData != null ? conversationData.NumUnreadMessages : 0;
    }

    /// <summary>
    /// Only resets the counter; the stored messages are kept. A friend with no conversation is
    /// ignored.
    /// </summary>
    public override void MarkFriendConversationAsRead(Friend friend)
    {
        FriendConversationData conversationData = ConversationData.GetValue(friend, null);
        
        if (conversationData != null)
        {
            conversationData.NumUnreadMessages = 0;
        }
    }

    public override void HostSetPartyConfig(int brand, int gameMode)
    {
        Debug.LogFormat("Sending HostSetPartyConfig message to server: brand({0}) gameMode({1})", brand, gameMode);
        networkService_.SendMessage(new HostSetPartyConfig(brand, gameMode));
    }

    public override void CreateParty()
    {
        networkService_.SendMessage(new PartyCreateMessage());
    }

    public override void LeaveParty()
    {
        networkService_.SendMessage(new PartyLeave());
    }

    public override void StartPartyGame(int gameMode)
    {
        networkService_.SendMessage(new PartyStartMessage(gameMode));
    }

    public override void GiveHost(PartyMember member)
    {
        networkService_.SendMessage(new PartyChangeHostMessage(member.Username));
    }

    public override void GiveInvitePermissions(PartyMember member)
    {
        networkService_.SendMessage(new PartyGiveInvitePrivilegesMessage(member.Username));
    }

    public override void Kick(PartyMember member)
    {
        networkService_.SendMessage(new PartyKickMessage(member.Username));
    }

    /// <summary>
    /// Names are stored in lower case so that RemoveFriendFromRecentlyInvitedList can match them
    /// without regard to case.
    /// </summary>
    public override void AddFriendToRecentlyInvitedList(string username)
    {
        RecentFriendRequests.Add(username.ToLower());
    }

    /// <summary>
    /// Clears members, chat, invites and invite power locally, without telling the server.
    /// </summary>
    public override void ResetParty()
    {
        SetInParty(false);
    }

    /// <summary>
    /// Replaces the whole friend list with the server's. The id index is cleared first and rebuilt
    /// from the new list; Dictionary.Add throws if the list holds two friends with the same account
    /// id.
    /// </summary>
    protected void HandleFriendList(BaseMessage msg)
    {
        FriendsById.Clear();

        FriendListMessage parsed = (FriendListMessage)msg;

        Friends = parsed.friends;

        // add friends to friends by id dictionary
        foreach (Friend friend in Friends)
        {
            FriendsById.Add(friend.AccountId, friend);
        }

        RaiseOnFriendsList(Friends);
    }

    protected void HandleAddFriendRequest(BaseMessage msg)
    {
        AddFriendRequestMessage message = (AddFriendRequestMessage)msg;
        // Only passes on the server's success flag; no list is changed here.
        RaiseOnAddFriendRequest(message.Success);
    }

    protected void HandleConfirmFriendRequest(BaseMessage msg)
    {
        ConfirmFriendRequestMessage message = (ConfirmFriendRequestMessage)msg;
        // On success, every pending request with the confirmed account id is dropped, and the
        // first one supplies the username for the new friend, with status and ownership flag taken
        // from the message. With no matching pending request, nothing is added.
        if(message.Success)
        {
            Debug.Log("HandleConfirmFriendRequest Success");
            List<FriendRequest> friendRequests = PendingFriendRequests.FindAll(request => request.AccountId == message.AccountID);
            friendRequests.ForEach(match => { PendingFriendRequests.Remove(match); });
            
            if (friendRequests.Count > 0)
            {
                Friend friend = new Friend(friendRequests[0].UserName, message.AccountID, message.Status, message.OwnsCoven);
                AddFriendToList(friend);
                RemoveFriendFromRecentlyInvitedList(friend);
            }
        }
        else
        {
            Debug.Log("HandleConfirmFriendRequest Failure");            
        }
    }

    protected void HandleDeclinedFriendRequest(BaseMessage msg)
    {
        Debug.Log("HandleDeclinedFriendRequest");
    }

    protected void HandleFriendMessage(BaseMessage msg)
    {
        // The message is keyed by account id, so it is routed through FriendsById to find the
        // friend.
        Server.FriendMessage message = (Server.FriendMessage)msg;
        FriendChatMessage chatMessage = new FriendChatMessage(message.Message, message.IsSelfMessage, message.Timestamp);
        AddFriendMessage(message.AccountId, chatMessage);
    }


    protected void HandleFriendRequestNotification(BaseMessage msg)
    {
        FriendRequestNotificationMessage message = (FriendRequestNotificationMessage)msg;
        // Appends the received requests to those already held, so a repeat notification can leave
        // the same request listed twice.
        FriendRequests.AddRange(message.notifications);        
        RaiseOnReceivedFriendRequests(message.notifications);
        Debug.LogFormat("HandleFriendRequestNotification :: you have {0} friend requests.", FriendRequests.Count);
    }

    protected void HandleKickedFromParty(BaseMessage msg)
    {
        // Leaves the party first, which clears members, chat and invites before listeners hear of
        // the kick.
        SetInParty(false);

        // add message to kick notification list
        if (kickedNotifications_.Count < 1)
        {
            kickedNotifications_.Add(new KickedFromPartyNotificationListData());
        }

        RaiseOnKickedFromParty();
    }

    protected void HandleFriendsNewUsername(BaseMessage msg)
    {
        FriendsNewUsernameMessage message = (FriendsNewUsernameMessage)msg;
        // Finds the friend by the old name without regard to case and renames only the first
        // match; an unknown old name changes nothing and raises no event.
        UpdateFriend(f => { return f.UserName.ToLower() == message.OldUsername.ToLower(); }, f => { f.UserName = message.NewUsername; });
    }

    protected void HandleFriendUpdate(BaseMessage msg)
    {
        FriendUpdateMessage message = (FriendUpdateMessage)msg;
        // Updates the status of the friend with the given account id; an unknown id is ignored.
        UpdateFriend(f => { return f.AccountId == message.AccountID; }, f => { f.Status = message.Status; });
    }

    protected void HandleAddFriend(BaseMessage msg)
    {
        AddFriendMessage message = (AddFriendMessage)msg;
        AddFriendToList(message.Friend);
    }

    /// <summary>
    /// Adds to both the list and the id index; a friend whose account id is already indexed makes
    /// Dictionary.Add throw before any event is raised.
    /// </summary>
    protected void AddFriendToList(Friend friend)
    {
        Friends.Add(friend);
        FriendsById.Add(friend.AccountId, friend);
        RemoveFriendFromRecentlyInvitedList(friend);
        RaiseOnFriendAdded(friend);
    }

    /// <summary>
    /// The conversation and its unread data are removed only when a conversation exists, since the
    /// two are always created together.
    /// </summary>
    protected void RemoveFriendFromList(Friend friend)
    {
        Friends.Remove(friend);
        FriendsById.Remove(friend.AccountId);

        FriendConversation conversation = FriendConversations.GetValue(friend, null);
        if (conversation != null)
        {
            FriendConversations.Remove(friend);
            ConversationData.Remove(friend);
        }

        RaiseOnFriendRemoved(friend);
    }

    /// <summary>
    /// Matches on the lower-case name that AddFriendToRecentlyInvitedList stored.
    /// </summary>
    protected void RemoveFriendFromRecentlyInvitedList(Friend friend)
    {
        string lowerCaseFriendUsername = friend.UserName.ToLower();
        bool hasFriend = RecentFriendRequests.Contains(lowerCaseFriendUsername);
        if (hasFriend)
        {
            RecentFriendRequests.Remove(lowerCaseFriendUsername);
        }
    }

    protected void HandleRemoveFriend(BaseMessage msg)
    {
        RemoveFriendMessage message = (RemoveFriendMessage)msg;
        // The friend is matched by account id; an id that is not in Friends is ignored without an
        // event.
        Friend removedFriend = Friends.Find(f => { return f.AccountId == message.AccountId; });

        if (removedFriend != null)
        {
            RemoveFriendFromList(removedFriend);
        }
    }

    public override void SendFriendMessage(Friend friend, string message)
    {
        networkService_.SendMessage(new Client.Global.FriendMessage(friend.UserName, message));
    }

    /// <summary>
    /// Removes the first kick notification, if there is one, and raises the event only when an
    /// entry was actually removed.
    /// </summary>
    public override void RemoveKick()
    {
        if (KickedNotifications.Count > 0)
        {
            var data = KickedNotifications[0];
            if (data != null)
            {
                KickedNotifications.Remove(data);
                RaiseOnRemovedKick();
            }
        }
    }

    protected void HandleOnServerHostSetPartyConfigs(BaseMessage baseMessage)
    {
        HostSetPartyConfigsMessage message = (HostSetPartyConfigsMessage)baseMessage;
        RaiseOnHostSetPartyConfigs(message.Brand, message.GameMode, message.Result);
    }

    protected void HandlePartyInviteNotification(BaseMessage msg)
    {
        PartyInviteNotificationMessage message = (PartyInviteNotificationMessage)msg;
        var newInvite = message.PartyInvite;
        // Invalid invites are dropped silently.
        if (newInvite.IsValid)
        {
            // clear out old invites from same host
            var invites = PartyInvites.FindAll(invite => { return invite.HostUsername.ToLower() == newInvite.HostUsername.ToLower(); });
            invites.ForEach(invite =>
            {
                PartyInvites.Remove(invite);
                RaiseOnRemovePartyInvite(invite);
            });

            PartyInvites.Add(newInvite);
            RaiseOnAddPartyInvite(newInvite);
        }        
    }

    protected void HandlePendingPartyInviteStatus(BaseMessage msg)
    {
        PendingPartyInviteStatusMessage message = (PendingPartyInviteStatusMessage)msg;

        Debug.LogFormat("Receive party response from <b>{0}</b> | status: <b>{1}</b>", message.Username, message.Status);

        // Finds the invite record for this username without regard to case, creating one when the
        // server reports a user this client has no record of.
        var invite = PartyMemberInvites.Find(s => { return s.Username.ToLower() == message.Username.ToLower(); });
        if (invite == null)
        {
            // create new invite
            invite = new PartyMemberInvite();
            invite.Username = message.Username;            
            PartyMemberInvites.Add(invite);            
        }

        // update status
        invite.Status = message.Status;

        // when status changes to loading or accepted update party member invites
        if (invite.Status == PartyMemberInviteStatus.Loading || invite.Status == PartyMemberInviteStatus.Accepted)
        {            
            // but first check members list to see if user is in the party list
            var member = PartyMembers.Find(m => { return m.Username.ToLower() == invite.Username.ToLower(); });
            if (member == null)
            {
                // they weren't added to the party members list yet so we will add them now
                member = new PartyMember(invite.Username, false, false);
                PartyMembers.Add(member);
                RaiseOnAddPartyMember(member);
            }
            RaiseOnPartyMembersChanged();
        }

        RaiseOnPartyMemberInviteUpdated(invite);
        RaiseOnPartyMemberInvitesChanged();
    }

    protected void HandlePartyInviteFailed(BaseMessage msg)
    {
        PartyInviteFailedMessage message = (PartyInviteFailedMessage)msg;

        // Same find-or-create as for status updates, but a failed invite never adds a party
        // member.
        var invite = PartyMemberInvites.Find(s => { return s.Username.ToLower() == message.Username.ToLower(); });
        if (invite == null)
        {
            // create new invite
            invite = new PartyMemberInvite();
            invite.Username = message.Username;
            PartyMemberInvites.Add(invite);
        }

        invite.Status = message.Status;

        RaiseOnPartyMemberInviteUpdated(invite);
        RaiseOnPartyMemberInvitesChanged();
    }

    protected void HandlePartyMemberLeft(BaseMessage msg)
    {
        PartyMemberLeftMessage message = (PartyMemberLeftMessage)msg;

        // The invite record is kept with status Left rather than removed, while the member is
        // removed from PartyMembers; the invites-changed event fires even if neither was found.
        var invite = PartyMemberInvites.Find(s => { return s.Username.ToLower() == message.Username.ToLower(); });
        if (invite != null)
        {
            invite.Status = PartyMemberInviteStatus.Left;
            RaiseOnPartyMemberInviteUpdated(invite);
        }

        var member = PartyMembers.Find(s => { return s.Username.ToLower() == message.Username.ToLower(); });
        if (member != null)
        {
            PartyMembers.Remove(member);            
            RaiseOnPartyMemberLeft(member);
        }

        RaiseOnPartyMemberInvitesChanged();
    }

    protected void HandlePartyMemberKicked(BaseMessage msg)
    {
        PartyMemberKickedMessage message = (PartyMemberKickedMessage)msg;

        // Mirrors HandlePartyMemberLeft, with status Kicked and the kicked event instead of the
        // left event.
        var invite = PartyMemberInvites.Find(s => { return s.Username.ToLower() == message.Username.ToLower(); });
        if (invite != null)
        {
            invite.Status = PartyMemberInviteStatus.Kicked;
            RaiseOnPartyMemberInviteUpdated(invite);
        }

        var member = PartyMembers.Find(s => { return s.Username.ToLower() == message.Username.ToLower(); });
        if (member != null)
        {
            PartyMembers.Remove(member);            
            RaiseOnPartyMemberKicked(member);
        }

        RaiseOnPartyMemberInvitesChanged();
    }

    protected void HandleNewPartyHostNotification(BaseMessage msg)
    {
        NewPartyHostNotificationMessage message = (NewPartyHostNotificationMessage)msg;
        // Whether this client was host is recorded before the flag is cleared, so the loop below
        // can still tell the former host apart.
        var wasHost = IAmPartyHost_;
        // am I the original host?
        if (IAmPartyHost_)
        {
            IAmPartyHost_ = false;
            IHavePartyInvitePower_ = false;
            RaiseOnUpdateYouArePartyHost(false);
        }

        // is this message telling me who the new host is
        foreach (PartyMember member in PartyMembers)
        {
            var isNewHost = message.Username.ToLower() == member.Username.ToLower();
            if (isNewHost != member.IsHost)
            {
                member.IsHost = isNewHost;

                // hide the invite button
                if (isNewHost)
                {
                    member.HasInvitePowers = false;
                }

                // The local user's row, when it was the former host, also loses invite power.
                if (member.Username.ToLower() == GlobalServiceLocator.UserService.UserInfo.Username.ToLower())
                {
                    // hide invite button
                    if (wasHost)
                    {
                        member.HasInvitePowers = false;
                    }
                }

                RaiseOnUpdatePartyMember(member);
                RaiseOnNewPartyHost(member);
            }
        }

        RaiseOnPartyMembersChanged();
    }

    protected void HandleYouArePartyHost(BaseMessage msg)
    {
        // The event is raised only on the change from not-host to host, so repeated messages are
        // ignored.
        if (!IAmPartyHost_)
        {
            IAmPartyHost_ = true;
            RaiseOnUpdateYouArePartyHost(true);
        }
    }

    protected void HandleYouHavePartyInvitePower(BaseMessage msg)
    {
        // Reacts only when invite power was not already held; the value passed is always true.
        if (!IHavePartyInvitePower_)
        {
            IHavePartyInvitePower_ = true;
            RaiseOnUpdateYouArePartyHost(IHavePartyInvitePower_);
        }
    }    

    protected void HandlePartyInvitePowerNotification(BaseMessage msg)
    {
        PartyInvitePowerNotificationMessage message = (PartyInvitePowerNotificationMessage)msg;

        var member = PartyMembers.Find(s => { return s.Username.ToLower() == message.Username.ToLower(); });
        // Only a known member who lacks invite power is updated, so repeated notices raise no
        // events.
        if (member != null && !member.HasInvitePowers)
        {
            member.HasInvitePowers = true;
            RaiseOnUpdatePartyMember(member);
            RaiseOnPartyMemberHasInvitePower(member);
            RaiseOnPartyMembersChanged();
        }
    }    

    protected void HandleCreatePartyLobby(BaseMessage msg)
    {
        CreatePartyLobbyMessage createMessage = (CreatePartyLobbyMessage)msg;

        // The lobby type is shifted to a zero-based index, so an underlying value of 1 becomes 0.
        var idx = (int)createMessage.lobbyType - 1;
        RaiseOnPartyLobbyTypeChanged(idx);
        // The host flag is set before SetInParty, which makes the local user the only member,
        // marked as host with invite power.
        IAmPartyHost_ = true;
        SetInParty(true);
    }

    protected void HandleLeaveParty(BaseMessage msg)
    {
        SetInParty(false);
    }

    protected void HandleAcceptedPartyInvite(BaseMessage msg)
    {
        AcceptedPartyInviteMessage message = (AcceptedPartyInviteMessage)msg;
        // Joining sets the party flag directly instead of calling SetInParty, so PartyMembers is
        // not cleared and no local member is added here.
        if (message.Status == PartyMemberInviteStatus.Loading || message.Status == PartyMemberInviteStatus.Accepted)
        {
            inParty_ = true;
            Debug.Log("Accepted Party Invite. RaiseOnPartyStatusChange called.");
            RaiseOnPartyStatusChanged(inParty_);
        }
        else
        {
            RaiseOnPartyJoinFailed();
        }

        RaiseOnPartyMemberInvitesChanged();
    }

    protected void HandlePartyChat(BaseMessage msg)
    {
        PartyChatMessage message = (PartyChatMessage)msg;
        // The timestamp is the local time of arrival, not a time carried in the message.
        PartyChatMessageData partyChatMessageData = new PartyChatMessageData(message.From, message.Message, DateTime.Now);
        PartyChatMessages.Add(partyChatMessageData);
        RaiseOnPartyChatMessage(partyChatMessageData);
    }

    protected void HandleOnUserInformation(BaseMessage msg)
    {
        UserInformationMessage userInformationMessage = (UserInformationMessage)msg;
        Username_ = userInformationMessage.Username;
    }

    /// <summary>
    /// Every call starts by clearing PartyMembers. With false, it also drops chat, invites and
    /// invite power. With true, it rebuilds the party with only the local user, as host with invite
    /// power, and clears invites. Both cases raise the status-changed event.
    /// </summary>
    void SetInParty(bool inParty)
    {
        bool unused_ = true;
        PartyMembers.Clear();
        inParty_ = inParty;
        switch (inParty)
        {
            case false:
                PartyChatMessages.Clear();
                IHavePartyInvitePower_ = false;
                PartyMemberInvites.Clear();
                RaiseOnPartyStatusChanged(inParty_);                    
                break;
            // The local variable is true, so this branch runs whenever inParty is true.
            case true when inParty == unused_:
                IHavePartyInvitePower_ = true;                    
                PartyMember member = new PartyMember(Username_, false, false);
                member.HasInvitePowers = true;
                member.IsHost = true;
                PartyMembers.Add(member);
                RaiseOnReceivedPartyMembers(PartyMembers);                    
                PartyMemberInvites.Clear();
                RaiseOnReceivedPartyMemberInvites(PartyMemberInvites);
                RaiseOnPartyStatusChanged(inParty_);
                RaiseOnPartyMembersChanged();
                RaiseOnPartyMemberInvitesChanged();
                break;
        }
    }

    #region helper functions

    /// <summary>
    /// Applies the update to the first friend that matches and raises the updated event; returns
    /// null without raising anything when no friend matches.
    /// </summary>
    private Friend UpdateFriend(Predicate<Friend> find, Action<Friend> update)
    {
        var friend = Friends.Find(find);
        if (friend != null)
        {
            update(friend);
            RaiseOnFriendUpdated(friend);
        }

        return friend;
    }

    /// <summary>
    /// The account id must already be in FriendsById (filled by HandleFriendList or
    /// AddFriendToList); the indexer throws otherwise. The first message for a friend creates both
    /// the conversation and its unread data.
    /// </summary>
    private void AddFriendMessage(int AccountId, FriendChatMessage message)
    {
        var friend = FriendsById[AccountId];
        
        if (!FriendConversations.ContainsKey(friend))
        {
            FriendConversations.Add(friend, new FriendConversation());
            ConversationData.Add(friend, new FriendConversationData());
        }

        FriendConversation convo = FriendConversations[friend];
        FriendConversationData data = ConversationData[friend];

        convo.AddMessage(message);    
        // Every message adds one, including those marked as self messages; for example, three
        // messages give 3 until MarkFriendConversationAsRead resets it to 0.
        data.NumUnreadMessages += 1;
        
        RaiseOnFriendChatMessage(friend, message);
    }

    #endregion

    /// <summary>
    /// Holds the unread count for one friend's conversation, read and written only through
    /// ConversationData.
    /// </summary>
    protected class FriendConversationData
    {
        public int NumUnreadMessages = 0;
    }
}
