/*
 * Keeps the client's view of the current lobby and ranked queue in step with server messages. The
 * constructor binds each lobby message type to a handler; handlers cast the message, update the
 * lobby, queue flag or timer, then call the matching Raise method. Client actions mostly go the
 * other way, each sending one message. SetGameRules must come before JoinGame, AddRole or any
 * handler that looks up modes or roles, because those index gameRules_. A CreateLobby message must
 * come before the user, host and role handlers, which read the lobby without checking for it.
 */
using Client.Home;
using Server;
using System;
using UnityEngine;
using CustomRoles = Client.Lobby;

public class LobbyService : ILobbyService
{
    /// <summary>
    /// Null until SetGameRules; game mode ids and role ids from messages are used directly as keys
    /// into it.
    /// </summary>
    protected GameRules gameRules_;

    protected INetworkService networkService_;

    public LobbyService(INetworkService networkService)
    {
        networkService_ = networkService;

        networkService_.RegisterCallback(MessageType.StartRankedQueue, OnServerStartRankedQueue);
        networkService_.RegisterCallback(MessageType.LeaveRankedQueue, OnServerLeaveRankedQueue);
        networkService_.RegisterCallback(MessageType.AcceptRankedPopup, OnServerAcceptRankedPopup);
        networkService_.RegisterCallback(MessageType.RankedTimeoutDuration, OnServerRankedTimeoutDuration);
        networkService_.RegisterCallback(MessageType.CreateLobby, OnServerCreateLobby);
        networkService_.RegisterCallback(MessageType.UserJoinedGame, OnServerUserJoinedGame);
        networkService_.RegisterCallback(MessageType.UserLeftGame, OnServerUserLeftGame);
        networkService_.RegisterCallback(MessageType.ReturnToHome, OnServerReturnToHome);

        networkService_.RegisterCallback(MessageType.HostClickedStart, OnServerHostClickedStart);
        networkService_.RegisterCallback(MessageType.CancelStart, OnServerCancelStart);
        networkService_.RegisterCallback(MessageType.ChatBoxMessage, OnServerChatBoxMessage);

        networkService_.RegisterCallback(MessageType.SetHost, OnServerSetHost);
        networkService_.RegisterCallback(MessageType.NoLongerHost, OnServerNoLongerHost);
        networkService_.RegisterCallback(MessageType.AssignNewHost, OnServerAssignNewHost);

        networkService_.RegisterCallback(MessageType.HostClickedAdd, OnServerHostClickedAdd);
        networkService_.RegisterCallback(MessageType.HostClickedRemove, OnServerHostClickedRemove);

        networkService_.RegisterCallback(MessageType.VotedRepickHost, OnServerVotedRepickHost);

        networkService_.RegisterCallback(MessageType.HowManyPlayersAndGames, OnServerHowManyPlayersAndGames);
    }

    public override void SetGameRules(GameRules gameRules)
    {
        gameRules_ = gameRules;
    }

    // Client Messages
    public override void JoinGame(int gameModeId)
    {
        // Ranked modes go through the ranked queue request and every other lobby type joins
        // directly; gameRules_ must be set and must contain gameModeId.
        if (gameRules_.GameModes[gameModeId].LobbyType == LobbyType.Ranked)
        {
            networkService_.SendMessage(new RequestRankedGameMessage(gameModeId));
        }
        else
        {
            networkService_.SendMessage(new JoinGameMessage(gameModeId));
        }
    }

    public override void StartGame()
    {
        networkService_.SendMessage(new Client.Lobby.StartGameMessage());
    }

    public override void AddRole(int roleId)
    {
        // Unlike RemoveRole, the role is added to the local lobby and announced right away,
        // without waiting for a server message.
        networkService_.SendMessage(new CustomRoles.AddRoleMessage(roleId));

        currentLobby_.CustomRoles.Add(gameRules_.Roles[roleId]);
        RaiseOnRoleAdded(gameRules_.Roles[roleId]);
    }

    public override void RemoveRole(int index)
    {
        // Only sends the request; the local role list is changed only in
        // OnServerHostClickedRemove.
        networkService_.SendMessage(new CustomRoles.RemoveRoleMessage(index));
    }

    public override void RequestRepick()
    {
        networkService_.SendMessage(new Client.Lobby.RepickMessage());
    }

    public override void LeaveLobby()
    {
        networkService_.SendMessage(new Client.Global.ReturnHomeMessage());
    }

    public override void SendChatMessage(string text)
    {
        networkService_.SendMessage(new Client.Global.ChatMessage(text));
    }

    public override void AcceptRankedQueue()
    {
        networkService_.SendMessage(new RankedQueueAcceptMessage());
    }

    public override void LeaveRankedQueue()
    {
        networkService_.SendMessage(new RankedQueueLeaveMessage());
    }

    // Server Messages
    protected void OnServerStartRankedQueue(BaseMessage msg)
    {
        StartRankedQueueMessage queueMessage = (StartRankedQueueMessage)msg;
        // Cleared again by OnServerLeaveRankedQueue, by OnServerUserJoinedGame or through the
        // IsInRankedQueue setter.
        isInRankedQueue_ = true;
        RaiseOnStartRankedQueue(queueMessage.IsRequeue, queueMessage.SecondsUntilQueue);
    }

    protected void OnServerLeaveRankedQueue(BaseMessage msg)
    {
        isInRankedQueue_ = false;
        RaiseOnLeaveRankedQueue();
    }

    protected void OnServerAcceptRankedPopup(BaseMessage msg)
    {
        RaiseOnAcceptRankedPopup();
    }

    protected void OnServerRankedTimeoutDuration(BaseMessage msg)
    {
        RankedTimeoutDurationMessage timeoutMessage = (RankedTimeoutDurationMessage)msg;
        // Stored so that RankedQueueTimeRemaining reports it; nothing in this class counts it
        // down.
        cooldownTimeRemaining_ = timeoutMessage.Duration;
        RaiseOnRankedTimeoutDuration(timeoutMessage.Duration);
    }

    protected void OnServerUserJoinedGame(BaseMessage baseMessage)
    {
        UserJoinedGameMessage message = (UserJoinedGameMessage)baseMessage;
        // Builds the local record from the message; Position is the user's slot, later renumbered
        // to match list indexes by OnServerUserLeftGame.
        LobbyUser user = new LobbyUser();
        user.LobbyIconId = message.LobbyIconId;
        user.Position = message.LobbyPosition;
        user.Username = message.Username;
        user.IsHost = message.IsHost;

        CurrentLobby.Users.Add(user);

        // Only the entry flagged IsMe sets Me, so other users joining never replace it.
        if (message.IsMe)
        {
            CurrentLobby.Me = user;
        }

        // Joining a lobby ends any ranked queue wait.
        isInRankedQueue_ = false;

        // The second argument is true for other users and false when the joining user is this
        // client.
        RaiseOnUserJoinedLobby(user, !message.IsMe);
    }

    protected void OnServerCreateLobby(BaseMessage baseMessage)
    {
        CreateLobbyMessage message = baseMessage as CreateLobbyMessage;

        // Replaces any earlier lobby object; all later user, host and role messages act on this
        // new one.
        currentLobby_ = new Lobby();

        // GameModeId is used as the key into gameRules_.GameModes.
        CurrentLobby.GameMode = gameRules_.GameModes[message.GameModeId];
        CurrentLobby.IAmHost = message.IsHost;

        RaiseOnLobbyCreated(message.IsHost, CurrentLobby.GameMode);
    }

    protected void OnServerUserLeftGame(BaseMessage baseMessage)
    {
        UserLeftGameMessage message = (UserLeftGameMessage)baseMessage;

        // Positions past the end of the list are ignored, so a stale or repeated leave message
        // changes nothing.
        if (CurrentLobby.Users.Count > message.Position)
        {
            LobbyUser removedUser = CurrentLobby.Users[message.Position];
            CurrentLobby.Users.RemoveAt(message.Position);

            // Adjust all the positions based on the removed user.
            for (int i = 0; i < CurrentLobby.Users.Count; i++)
            {
                // Example: users at 0, 1, 2 and 3 with position 1 leaving leaves three users
                // renumbered 0, 1 and 2, so positions in later messages match list indexes.
                CurrentLobby.Users[i].Position = i;
            }

            RaiseOnUserLeftLobby(removedUser);
        }
    }

    protected void OnServerReturnToHome(BaseMessage baseMessage)
    {
        // OnServerHowManyPlayersAndGames still runs after this because it checks for a null lobby.
        currentLobby_ = null;
    }

    protected void OnServerHostClickedStart(BaseMessage baseMessage)
    {
        RaiseOnHostStartedGame();
    }

    protected void OnServerCancelStart(BaseMessage msg)
    {
        RaiseOnStartCancelled();
    }

    protected void OnServerChatBoxMessage(BaseMessage msg)
    {
        ChatBoxMessage m = (ChatBoxMessage)msg;
        RaiseOnChatMessage(m.Position, m.Text);
    }

    protected void OnServerSetHost(BaseMessage msg)
    {
        // Only this client's flag changes here; the users' IsHost flags are rewritten in
        // OnServerAssignNewHost.
        currentLobby_.IAmHost = true;
        RaiseOnPromotedToHost();
    }

    void OnServerNoLongerHost(BaseMessage msg)
    {
        RaiseOnNoLongerHost();
    }

    protected void OnServerAssignNewHost(BaseMessage msg)
    {
        AssignNewHostMessage m = (AssignNewHostMessage)msg;

        // Update our User Data about who is the host now.
        foreach (LobbyUser u in currentLobby_.Users)
        {
            // Every user's flag is rewritten, so the previous host is cleared without a separate
            // message.
            u.IsHost = (u.Position == m.NewHostPosition);
        }

        // Looks up the new host by list index, relying on positions equalling indexes as kept by
        // OnServerUserLeftGame.
        RaiseOnHostChanged(currentLobby_.Users[m.NewHostPosition]);
    }

    protected void OnServerVotedRepickHost(BaseMessage msg)
    {
        VotedRepickHostMessage m = (VotedRepickHostMessage)msg;
        RaiseOnVotedRepickHost(m.VotesNeeded);
    }

    protected void OnServerHostClickedAdd(BaseMessage msg)
    {
        // RoleId is used as the key into gameRules_.Roles, the same lookup AddRole uses.
        HostClickedAddMessage m = (HostClickedAddMessage)msg;
        // To the lobby role collection.
        currentLobby_.CustomRoles.Add(gameRules_.Roles[m.RoleId]);
        // Make the UI change.
        RaiseOnRoleAdded(gameRules_.Roles[m.RoleId]);
    }

    protected void OnServerHostClickedRemove(BaseMessage msg)
    {
        // Index is a position in the lobby's CustomRoles list, not a role id, and is cast to Int32
        // for RemoveAt.
        HostClickedRemoveMessage m = (HostClickedRemoveMessage)msg;
        // From the lobby role collection.
        currentLobby_.CustomRoles.RemoveAt((Int32)m.Index);
        // Make the UI change.
        RaiseOnRoleRemoved(m.Index);
    }

    protected void OnServerHowManyPlayersAndGames(BaseMessage msg)
    {
        HowManyPlayersAndGamesMessage m = (HowManyPlayersAndGamesMessage)msg;
        // Counts can arrive with no lobby, for example after ReturnToHome, so they are stored only
        // when one exists; the event is raised either way.
        if (currentLobby_ != null)
        {
            currentLobby_.PlayerCount = m.PlayerCount;
            currentLobby_.GameCount = m.GameCount;
        }

        // Make the UI change.
        RaiseOnHowManyPlayersAndGames(m.PlayerCount, m.GameCount);
    }

    /// <summary>
    /// Backing value for RankedQueueTimeRemaining, set from RankedTimeoutDuration messages or the
    /// setter.
    /// </summary>
    private float cooldownTimeRemaining_;
    public override float RankedQueueTimeRemaining
    {
        get { return cooldownTimeRemaining_; }
        set { cooldownTimeRemaining_ = value; }
    }

    /// <summary>
    /// True from StartRankedQueue until LeaveRankedQueue or a UserJoinedGame message, unless
    /// changed through the public setter.
    /// </summary>
    private bool isInRankedQueue_;
    public override bool IsInRankedQueue
    {
        get { return isInRankedQueue_; }
        set { isInRankedQueue_ = value; }
    }
}

/// <summary>
/// One lobby member as built from a UserJoinedGame message; after any removal its Position equals
/// its index in the lobby's Users list.
/// </summary>
public class LobbyUser
{
    public int Position;
    public int LobbyIconId;
    public string Username;
    public bool IsHost;
}
