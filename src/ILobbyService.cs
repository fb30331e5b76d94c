/// <summary>
/// This service should be responsible for maintaining
/// a list of the players in a given lobby. It also should
/// receive events that indicate players have joined/left
/// the lobby.
///
/// It should also be responsible for any actions related to
/// the lobby such as queued up for a WSR game.
/// </summary>
public abstract class ILobbyService
{
	// Observer Pattern-Required Events
	public event System.Action<int, int> OnStartRankedQueue = delegate { };
	public event System.Action OnLeaveRankedQueue = delegate { };
	public event System.Action OnAcceptRankedPopup = delegate { };
	public event System.Action<int> OnRankedTimeoutDuration = delegate { };
	public event System.Action OnGameStart = delegate { };
	public event System.Action<bool, GameMode> OnLobbyCreated = delegate { };
	public event System.Action<LobbyUser, bool> OnUserJoinedLobby = delegate { };
	public event System.Action<LobbyUser> OnUserLeftLobby = delegate { };
	public event System.Action OnHostStartedGame = delegate { };
	public System.Action OnStartCancelled = delegate { };
	public System.Action<int, string> OnChatMessage = delegate { };
	public System.Action<LobbyUser> OnHostChanged = delegate { };
	public System.Action<int> OnVotedRepickHost = delegate { };
	public System.Action<Role> OnRoleAdded = delegate { };
	public System.Action<int> OnRoleRemoved = delegate { };
	public System.Action OnPromotedToHost = delegate { };
	public System.Action OnNoLongerHost = delegate { };
	public System.Action<int, int> OnHowManyPlayersAndGames = delegate { };
	// End Events

	// Delegate Raisers

	protected void RaiseOnStartRankedQueue(int isRequeue, int secondsUntilQueue) { OnStartRankedQueue(isRequeue, secondsUntilQueue); }
	protected void RaiseOnLeaveRankedQueue() { OnLeaveRankedQueue(); }
	protected void RaiseOnAcceptRankedPopup() { OnAcceptRankedPopup(); }
	protected void RaiseOnRankedTimeoutDuration(int duration) { OnRankedTimeoutDuration(duration); }
	public void RaiseOnGameStarted() { OnGameStart(); }
	public void RaiseOnLobbyCreated(bool isHost, GameMode mode) { OnLobbyCreated(isHost, mode); }
	public void RaiseOnUserJoinedLobby(LobbyUser user, bool shouldShowJoinMessage) { OnUserJoinedLobby.Invoke(user, shouldShowJoinMessage); }
	public void RaiseOnUserLeftLobby(LobbyUser user) { OnUserLeftLobby(user); }
	public void RaiseOnHostStartedGame() { OnHostStartedGame(); }
	protected void RaiseOnStartCancelled() { OnStartCancelled(); }
	protected void RaiseOnChatMessage(int position, string text) { OnChatMessage(position, text); }
	protected void RaiseOnHostChanged(LobbyUser newHost) { OnHostChanged(newHost); }
	protected void RaiseOnVotedRepickHost(int votesNeeded) { OnVotedRepickHost(votesNeeded); }
	protected void RaiseOnRoleAdded(Role role) { OnRoleAdded(role); }
	protected void RaiseOnRoleRemoved(int index) { OnRoleRemoved(index); }
	protected void RaiseOnPromotedToHost() { OnPromotedToHost(); }
	protected void RaiseOnNoLongerHost() { OnNoLongerHost(); }
	protected void RaiseOnHowManyPlayersAndGames(int playerCount, int gameCount) { OnHowManyPlayersAndGames(playerCount, gameCount); }

	//=====================================================================
	// Common API
	//=====================================================================

	/// <summary>
	/// The current lobby state
	/// </summary>
	protected Lobby currentLobby_ = new Lobby();

	/// <summary>
	/// Gets the current lobby.
	/// </summary>
	/// <value>The current lobby.</value>
	public Lobby CurrentLobby
	{
		get { return currentLobby_; }
	}

	//=====================================================================
	// Platform Calling Functions
	//=====================================================================

	/// <summary>
	/// Sets the custom game rules to be used when hosting a Custom Game
	/// </summary>
	/// <param name="gameRules">Game rules.</param>
	public abstract void SetGameRules(GameRules gameRules);

	/// <summary>
	/// Indicate that the user is trying to start/join a game
	/// </summary>
	/// <param name="gameModeId">The desired game mode id</param>
	public abstract void JoinGame(int gameModeId);

	/// <summary>
	/// Indicate we are leaving our current lobby
	/// </summary>
	public abstract void LeaveLobby();

	/// <summary>
	/// Indicate that the host wants to start the game
	/// </summary>
	public abstract void StartGame();

	/// <summary>
	/// Adds a new custom role
	/// </summary>
	public abstract void AddRole(int roleId);

	/// <summary>
	/// Removes the selected role
	/// </summary>
	/// <param name="index">zero based index of the role being removed</param>
	public abstract void RemoveRole(int index);

	/// <summary>
	/// Indicate that the player wants the host reselected
	/// </summary>
	public abstract void RequestRepick();

	/// <summary>
	/// Sends a chat message to the lobby
	/// </summary>
	/// <param name="text">message</param>
	public abstract void SendChatMessage(string text);

	/// <summary>
	/// Agree to join a ranked game we were invited to
	/// </summary>
	public abstract void AcceptRankedQueue();

	/// <summary>
	/// Decline a ranked game we were invited to
	/// </summary>
	public abstract void LeaveRankedQueue();


	/// <summary>
	/// Time remaining for ranked queue once popup starts in seconds
	/// </summary>
	public abstract float RankedQueueTimeRemaining { get; set; }

	/// <summary>
	/// Is a user in a ranked queue?
	/// </summary>
	public abstract bool IsInRankedQueue { get; set; }
}
