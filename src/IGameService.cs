/*
 * Defines an abstract game-service base that sits between game code and a backend. Game code calls
 * the abstract action methods to send player choices, and it reads the shared state fields. A
 * concrete subclass implements those actions. When the backend reports something, the subclass
 * updates the state and calls the matching protected Raise helper, which invokes that delegate so
 * each subscriber runs synchronously on the caller's thread in the order it was added. Every
 * delegate starts as an empty anonymous method, so raising one with no subscribers does nothing
 * instead of throwing.
 */
using System.Collections.Generic;

/// <summary>
/// Our interface we use to to encapsulate all of the Game Service RPCs. 
///     This way we can swap / edit the backend service without updating the game code.
/// </summary>
public abstract class IGameService
{
    #region Events

    /// <summary>
    /// The members from here through OnPlayerJoinedGame are events, so outside code can only add or
    /// remove handlers with += and -=. C# lets only the declaring class invoke a field-like event,
    /// and a derived class cannot call it directly. That is why subclasses must go through the
    /// protected Raise helpers. The empty default is anonymous, so outside code cannot remove it,
    /// and invoking these never meets null.
    /// </summary>
    public event System.Action<int> OnGameStarted = delegate { };
    public event System.Action OnCustomizationsReceived = delegate { };

    public event System.Action OnGamePhaseChanged = delegate { };
    public event System.Action<PlayerDeathInfo> OnPlayerDied = delegate { };
    /// <summary>
    /// The integer is the winning faction and the list holds the winners, as RaiseOnGameOver passes
    /// them. Handlers get the subclass's own list instance, not a copy.
    /// </summary>
    public event System.Action<int, List<Player>> OnGameOver = delegate { };
    public event System.Action OnGameClosed = delegate { };
    public event System.Action<int, EndGamePartyMemberStatus> OnEndGamePartyMemberStatusChanged = delegate { };
    public event System.Action<int, string> OnAfterGameScreenChat = delegate { };

    public event System.Action<int> OnStringTableMessage = delegate { };
    public event System.Action<int, string, int> OnUserChosenName = delegate { };
    public event System.Action<Player> OnPlayerJoinedGame = delegate { };

    /// <summary>
    /// Unlike the events above, the members from here to the end of the region are plain public
    /// delegate fields. Any outside code can invoke them directly or assign them with =. An
    /// assignment replaces the empty default together with every handler added before it, so
    /// subscribers should use +=. The Raise helpers invoke without a null check, so these fields
    /// must stay non-null or the matching helper throws.
    /// </summary>
    public System.Action OnRoleInfo = delegate { };
    public System.Action OnRoleList = delegate { };
    public System.Action<Player> OnPlayerLynched = delegate { };
    public System.Action OnFirstDay = delegate { };
    public System.Action OnFirstDayTransition = delegate { };
    public System.Action<int> OnDay = delegate { };
    public System.Action<int> OnDayTransition = delegate { };
    public System.Action<int> OnNightTransition = delegate { };
    public System.Action OnDefenseTransition = delegate { };
    public System.Action OnStartDefense = delegate { };

    public System.Action<int> OnVoting = delegate { };
    public System.Action<int> OnNight = delegate { };
    public System.Action OnStartJudgement = delegate { };
    public System.Action OnDiscussion = delegate { };
    /// <summary>
    /// OnGuilty and OnInnocent both receive innocent votes first and guilty votes second. The
    /// verdict is carried by which delegate fires, not by the argument order.
    /// </summary>
    public System.Action<int, int> OnGuilty = delegate { };
    public System.Action<int, int> OnInnocent = delegate { };
    public System.Action<int, int> OnTellJudgmentVotes = delegate { };
    public System.Action<int, int> OnUserVoted = delegate { };
    /// <summary>
    /// Arguments are the voter's position, the previous target position, then the new target
    /// position, as RaiseOnUserChangedVote forwards them.
    /// </summary>
    public System.Action<int, int, int> OnUserChangedVote = delegate { };
    public System.Action<int, int> OnUserCanceledVote = delegate { };
    public System.Action OnFullMoonNight = delegate { };
    public System.Action<Player> OnTellLastWill = delegate { };
    public System.Action<Player> OnDeathNote = delegate { };
    public System.Action<Player> OnUserLeftGame = delegate { };
    public System.Action<Player> OnUserDisconnected = delegate { };
    public System.Action<int> OnLookoutNightAbilityMessage = delegate { };
    public System.Action OnUserDied = delegate { };
    public System.Action<int> OnPlayerAlive = delegate { };
    public System.Action<int> OnResurrection = delegate { };
    /// <summary>
    /// Handlers receive the same array instance the subclass passed in. If one handler changes its
    /// contents, every later handler sees the change. The same holds for the List arguments
    /// elsewhere.
    /// </summary>
    public System.Action<int[]> OnSpyNightInfo = delegate { };
    public System.Action<Role> OnTellTownAmnesiacChangedRole = delegate { };
    public System.Action OnBroughtBackToLife = delegate { };
    public System.Action OnBeingJailed = delegate { };
    public System.Action<int, bool> OnJailedTarget = delegate { };
    public System.Action<int> OnJudgementVoted = delegate { };
    public System.Action<int> OnChangedJudgementVote = delegate { };
    public System.Action<int> OnCanceledJudgementVote = delegate { };
    public System.Action OnExecutionerCompletedGoal = delegate { };
    public System.Action OnJesterCompletedGoal = delegate { };
    public System.Action<int> OnMayorRevealed = delegate { };
    public System.Action<FactionTargetInfo> OnFactionTargeting = delegate { };
    public System.Action OnDisguiserStoleYourIdentity = delegate { };
    public System.Action OnDisguiserChangedIdentity = delegate { };
    public System.Action OnMediumIsTalkingToUs = delegate { };
    public System.Action OnMediumCommunicating = delegate { };
    public System.Action<int> OnTellJanitorTargetsRole = delegate { };
    public System.Action<int, string> OnTellJanitorTargetsWill = delegate { };
    public System.Action OnMafiosoPromoted = delegate { };
    public System.Action<int> OnMafiosoPromotedUpdateMafia = delegate { };
    public System.Action OnMafiaPromoted = delegate { };
    public System.Action<int> OnMafiaPromotedUpdateMafia = delegate { };
    public System.Action OnExecutionerConverted = delegate { };
    public System.Action<int, int> OnAmnesiacConvertedToMafiaOrWitch = delegate { };
    public System.Action<int> OnMafiaWasJailed = delegate { };
    public System.Action<int> OnInvalidName = delegate { };
    public System.Action OnVigilanteKilledTown = delegate { };
    public System.Action<int, int> OnNotifyUsersOfPrivateMessage = delegate { };
    public System.Action<int, string> OnPrivateMessageSent = delegate { };
    public System.Action<int, string> OnPrivateMessageReceived = delegate { };
    public System.Action<int, int, string> OnPrivateMessageCommunicated = delegate { };
    public System.Action<int, int> OnSpyNightAbilityMessage = delegate { };
    public System.Action OnOneDayBeforeStalemate = delegate { };
    public System.Action<string> OnIdentify = delegate { };
    public System.Action OnVampireHunterPromoted = delegate { };
    public System.Action<int> OnVampireVisited = delegate { };
    public System.Action<int> OnTrackerNightAbility = delegate { };
    public System.Action<int> OnAmbusherNightAbility = delegate { };
    public System.Action<int> OnGuardianAngelProtection = delegate { };
    /// <summary>
    /// The flag says whether the necronomicon is held and the integer is the nights until it
    /// arrives, following the parameter names in RaiseOnHasNecronomicon.
    /// </summary>
    public System.Action<bool, int> OnHasNecronomicon = delegate { };
    public System.Action<List<int>> OnPsychicNightAbility = delegate { };
    public System.Action<int> OnTrapperNightAbility = delegate { };
    public System.Action<TrapStatus> OnTrapperTrapReady = delegate { };
    public System.Action OnPestilenceConversion = delegate { };
    public System.Action<int> OnJuggernautKills = delegate { };
    public System.Action<int> OnCovenGotNecronomicon = delegate { };
    /// <summary>
    /// The first argument is the position that lost the necronomicon and the second is the position
    /// that gained it.
    /// </summary>
    public System.Action<int, int> OnNecronomiconChangedHands = delegate { };
    public System.Action OnGuardianAngelPromoted = delegate { };
    public System.Action<int> OnVIPTarget = delegate { };
    public System.Action<int> OnLoverTarget = delegate { };
    public System.Action<int> OnPlaugeSpread = delegate { };
    public System.Action<int> OnRivalTarget = delegate { };
    public System.Action OnPirateDuel = delegate { };
    public System.Action<int> OnDuelTarget = delegate { };
    public System.Action<Player> OnRoleChanged = delegate { };
    public System.Action<PirateDuelAttack, PirateDuelDefense> OnPirateDuelOutcome = delegate { };
    public System.Action<List<Player>> OnAbilityTargetsChanged = delegate { };
    public System.Action<List<RoleLotInfo>> OnRoleLotsInfo = delegate { };
    public System.Action<bool> OnVampiresCanConvert = delegate { };
    public System.Action<int> OnScrollConsumed = delegate { };
    /// <summary>
    /// Argument order is taunt id first, then position, which is the reverse of the Taunt action's
    /// (position, tauntId) parameters.
    /// </summary>
    public System.Action<int, int> OnTauntActivated = delegate { };

    public System.Action<int> OnFacebookShareAchievement = delegate { };
    public System.Action<int> OnFacebookShareWin = delegate { };

    #endregion


    /// <summary>
    /// ActiveGameState, ActiveGameRules and ActiveEndGameData start as fresh instances, so readers
    /// can dereference them from construction on. Targets below has no initializer and stays null
    /// until something assigns it, so readers of Targets need a null check.
    /// </summary>
    public GameState ActiveGameState = new GameState();
    public GameRules ActiveGameRules = new GameRules();
    public List<Player> Targets;
    /// <summary>
    /// Starts as an empty list, so it can be enumerated or searched before any report exists.
    /// </summary>
    public List<ReportedPlayerInfo> ReportedPlayers = new List<ReportedPlayerInfo>();
    public EndGameData ActiveEndGameData = new EndGameData();
    /// <summary>
    /// Defaults to false until something sets it.
    /// </summary>
    public bool CustomizationsReceived;

    #region Actions
    /// <summary>
    /// The abstract actions are the outbound half of the service. Each concrete backend decides how
    /// a call reaches the server. Only the two IsPlayerAlreadyReported overloads return a value.
    /// The rest return nothing, so within this class any outcome can reach game code only through
    /// the delegates above.
    /// </summary>
    public abstract void SetGameRules(GameRules gameRules);
    public abstract void SetGameMode(GameMode mode);

    /// <summary>
    /// Leaves the game from the 'Waiting for Players' screen
    /// </summary>
    public abstract void LeaveGame();

    /// <summary>
    /// Leaves the game from the 'End Game' / Victory/Defeat screen
    /// </summary>
    public abstract void LeaveEndGame();

    public abstract void PickName(string name);
    /// <summary>
    /// Takes a target id and a position, while CancelTarget takes only the target id. A subclass
    /// must therefore be able to clear a target without knowing its position.
    /// </summary>
    public abstract void TargetPosition(int targetId, int position);
    public abstract void CancelTarget(int targetId);
    public abstract void BuryCorpse(int position);

    /// <summary>
    /// Occurs when : player voted for player during DAY, or changed their vote during DAY
    /// </summary>
    public abstract void VoteForPlayer(int position);
    
    /// <summary>
    /// Occurs when player canceled their vote, during DAY
    /// </summary>
    public abstract void CancelVoteForPlayer();
    public abstract void JudgeGuilty();
    public abstract void JudgeInnocent();
    public abstract void SetLastWill(string will);
    public abstract void SetMurderNote(string note);
    public abstract void SetForgedWill(string will);
    public abstract void ChoosePotion(PotionMasterPotionType potionType);
    public abstract void SetHypnotistChoice(int choice);
    /// <summary>
    /// The choice is passed as a plain integer. Its outcome reaches game code through
    /// OnPirateDuelOutcome, which carries the PirateDuelAttack and PirateDuelDefense values
    /// instead.
    /// </summary>
    public abstract void PirateSelection(int attack);
    public abstract void Taunt(int position, int tauntId);
    /// <summary>
    /// The two overloads let a caller check by seat position or by account name. An implementation
    /// has to answer both consistently for the same player.
    /// </summary>
    public abstract bool IsPlayerAlreadyReported(int position);
    public abstract bool IsPlayerAlreadyReported(string accountname);
    public abstract void ReportPlayer(ReportedPlayerInfo reportedPlayerInfo);
    /// <summary>
    /// One overload identifies the player by object and the other by seat position. Implementations
    /// should map both to the same player so that either call leaves the same graveyard state.
    /// </summary>
    public abstract void SetPlayerInGraveyard(Player player, bool isInGraveyard);
    public abstract void SetPlayerInGraveyard(int position, bool isInGraveyard);

    /// <summary>
    /// Each Raise helper forwards its arguments unchanged and invokes the delegate synchronously.
    /// If a handler throws, the exception leaves the helper and later handlers in that delegate's
    /// list do not run. A subclass should update the shared state fields before raising, so
    /// handlers that read them see the new values.
    /// </summary>
    protected void RaiseOnGameStarted(int gameMode) { OnGameStarted(gameMode); }
    protected void RaiseOnCustomizationsReceived()  { OnCustomizationsReceived(); }

    protected void RaiseOnGamePhaseChanged() { OnGamePhaseChanged(); }
    protected void RaiseOnPlayerDied(PlayerDeathInfo playerDeathInfo) { OnPlayerDied(playerDeathInfo); }
    protected void RaiseOnGameOver(int winningFaction, List<Player> winners) { OnGameOver(winningFaction, winners); }
    protected void RaiseOnGameClosed() { OnGameClosed(); }
    protected void RaiseOnEndGamePartyMemberStatusChanged(int position, EndGamePartyMemberStatus status) { OnEndGamePartyMemberStatusChanged(position, status); }
    protected void RaiseOnAfterGameScreenChat(int position, string message) { OnAfterGameScreenChat(position, message); }

    protected void RaiseOnStringTableMessage(int id) { OnStringTableMessage(id); }
    protected void RaiseOnUserChosenName(int position, string name, int stringTableId) { OnUserChosenName(position, name, stringTableId); }
    protected void RaiseOnPlayerJoinedGame(Player player) { OnPlayerJoinedGame(player); }

    /// <summary>
    /// From here on, the helpers read the delegate field at call time. A field replaced with =
    /// before the call is what gets invoked, and handlers in the replaced delegate are lost.
    /// </summary>
    protected void RaiseOnRoleInfo()                        { OnRoleInfo(); }
    protected void RaiseOnRoleList()                        { OnRoleList(); }
    protected void RaiseOnPlayerLynched(Player player) { OnPlayerLynched(player); }
    protected void RaiseOnFirstDay() { OnFirstDay(); }
    protected void RaiseOnFirstDayTransition() { OnFirstDayTransition(); }
    /// <summary>
    /// The day number is forwarded as given. This helper and RaiseOnDayTransition,
    /// RaiseOnNightTransition and RaiseOnNight apply no offset or check, so whatever numbering the
    /// subclass uses is what handlers see.
    /// </summary>
    protected void RaiseOnDay(int dayNumber) { OnDay(dayNumber); }
    protected void RaiseOnDayTransition(int dayNumber) { OnDayTransition(dayNumber); }
    protected void RaiseOnNightTransition(int nightNumber) { OnNightTransition(nightNumber); }
    protected void RaiseOnDefenseTransition() { OnDefenseTransition(); }
    protected void RaiseOnStartDefense() { OnStartDefense(); }

    /// <summary>
    /// The integer is named secondsRemaining. It is forwarded as is, and no clamp stops zero or
    /// negative values.
    /// </summary>
    protected void RaiseOnVoting(int secondsRemaining) { OnVoting(secondsRemaining); }
    protected void RaiseOnNight(int nightNumber) { OnNight(nightNumber); }
    protected void RaiseOnStartJudgement() { OnStartJudgement(); }
    protected void RaiseOnDiscussion() { OnDiscussion(); }
    /// <summary>
    /// For example, RaiseOnGuilty(3, 5) invokes OnGuilty with 3 innocent and 5 guilty votes.
    /// RaiseOnInnocent uses the same order, so its handlers must not swap the two.
    /// </summary>
    protected void RaiseOnGuilty(int innocentVotes, int guiltyVotes) { OnGuilty(innocentVotes, guiltyVotes); }
    protected void RaiseOnInnocent(int innocentVotes, int guiltyVotes) { OnInnocent(innocentVotes, guiltyVotes); }
    protected void RaiseOnTellJudgmentVotes(int position, int vote) { OnTellJudgmentVotes(position, vote); }
    protected void RaiseOnUserVoted(int sourcePosition, int targetPosition) { OnUserVoted(sourcePosition, targetPosition); }
    /// <summary>
    /// For example, the player at position 2 moving their vote from position 4 to position 7 is
    /// raised as (2, 4, 7).
    /// </summary>
    protected void RaiseOnUserChangedVote(int sourcePosition, int previousPosition, int currentPosition) { OnUserChangedVote(sourcePosition, previousPosition, currentPosition); }
    protected void RaiseOnUserCanceledVote(int sourcePosition, int targetPosition) { OnUserCanceledVote(sourcePosition, targetPosition); }
    protected void RaiseOnFullMoonNight() { OnFullMoonNight(); }
    protected void RaiseOnTellLastWill(Player player) { OnTellLastWill(player); }
    protected void RaiseOnDeathNote(Player player) { OnDeathNote(player); }
    protected void RaiseOnUserLeftGame(Player player) { OnUserLeftGame(player); }
    protected void RaiseOnUserDisconnected(Player player) { OnUserDisconnected(player); }
    protected void RaiseOnLookoutNightAbilityMessage(int position) { OnLookoutNightAbilityMessage(position); }
    protected void RaiseOnUserDied() { OnUserDied(); }
    protected void RaiseOnPlayerAlive(int position) { OnPlayerAlive(position); }
    protected void RaiseOnResurrection(int position) { OnResurrection(position); }
    /// <summary>
    /// The array reference is passed straight through, and a null array reaches handlers as null.
    /// </summary>
    protected void RaiseOnSpyNightInfo(int[] spyMessageIds) { OnSpyNightInfo(spyMessageIds); }
    protected void RaiseOnTellTownAmnesiacChangedRole(Role role) { OnTellTownAmnesiacChangedRole(role); }
    protected void RaiseOnBroughtBackToLife() { OnBroughtBackToLife(); }
    protected void RaiseOnBeingJailed() { OnBeingJailed(); }
    /// <summary>
    /// The flag is named hasKilledTown and travels with the jailed position. A handler receives
    /// both in one call.
    /// </summary>
    protected void RaiseOnJailedTarget(int position, bool hasKilledTown) { OnJailedTarget(position, hasKilledTown); }
    protected void RaiseOnJudgementVoted(int position) { OnJudgementVoted(position); }
    protected void RaiseOnChangedJudgementVote(int position) { OnChangedJudgementVote(position); }
    protected void RaiseOnCanceledJudgementVote(int position) { OnCanceledJudgementVote(position); }
    protected void RaiseOnExecutionerCompletedGoal() { OnExecutionerCompletedGoal(); }
    protected void RaiseOnJesterCompletedGoal() { OnJesterCompletedGoal(); }
    protected void RaiseOnMayorRevealed(int position) { OnMayorRevealed(position); }
    protected void RaiseOnFactionTargeting(FactionTargetInfo targetInfo) { OnFactionTargeting(targetInfo); }
    protected void RaiseOnDisguiserStoleYourIdentity() { OnDisguiserStoleYourIdentity(); }
    protected void RaiseOnDisguiserChangedIdentity() { OnDisguiserChangedIdentity(); }
    protected void RaiseOnMediumIsTalkingToUs() { OnMediumIsTalkingToUs(); }
    protected void RaiseOnMediumCommunicating() { OnMediumCommunicating(); }
    protected void RaiseOnTellJanitorTargetsRole(int roleId) { OnTellJanitorTargetsRole(roleId); }
    protected void RaiseOnTellJanitorTargetsWill(int position, string willText) { OnTellJanitorTargetsWill(position, willText); }
    protected void RaiseOnMafiosoPromoted() { OnMafiosoPromoted(); }
    protected void RaiseOnMafiosoPromotedUpdateMafia(int position) { OnMafiosoPromotedUpdateMafia(position); }
    protected void RaiseOnMafiaPromoted() { OnMafiaPromoted(); }
    protected void RaiseOnMafiaPromotedUpdateMafia(int position) { OnMafiaPromotedUpdateMafia(position); }
    protected void RaiseOnExecutionerConverted() { OnExecutionerConverted(); }
    /// <summary>
    /// Carries the converted player's position and the new role id as two separate integers. A
    /// handler must look the role up itself.
    /// </summary>
    protected void RaiseOnAmnesiacConvertedToMafiaOrWitch(int position, int roleId) { OnAmnesiacConvertedToMafiaOrWitch(position, roleId); }
    protected void RaiseOnMafiaWasJailed(int position) { OnMafiaWasJailed(position); }
    protected void RaiseOnInvalidName(int reason) { OnInvalidName(reason); }
    protected void RaiseOnVigilanteKilledTown() { OnVigilanteKilledTown(); }
    protected void RaiseOnNotifyUsersOfPrivateMessage(int fromPosition, int toPosition) { OnNotifyUsersOfPrivateMessage(fromPosition, toPosition); }
    protected void RaiseOnPrivateMessageSent(int position, string message) { OnPrivateMessageSent(position, message); }
    protected void RaiseOnPrivateMessageReceived(int position, string message) { OnPrivateMessageReceived(position, message); }
    protected void RaiseOnPrivateMessageCommunicated(int fromPosition, int toPosition, string message) { OnPrivateMessageCommunicated(fromPosition, toPosition, message); }
    /// <summary>
    /// The type comes first and the position second. Both are forwarded untouched.
    /// </summary>
    protected void RaiseOnSpyNightAbilityMessage(int type, int position) { OnSpyNightAbilityMessage(type, position); }
    protected void RaiseOnOneDayBeforeStalemate() { OnOneDayBeforeStalemate(); }
    protected void RaiseOnIdentify(string data) { OnIdentify(data); }
    protected void RaiseOnVampireHunterPromoted() { OnVampireHunterPromoted(); }
    protected void RaiseOnVampireVisited(int position) { OnVampireVisited(position); }
    protected void RaiseOnTrackerNightAbility(int position) { OnTrackerNightAbility(position); }
    protected void RaiseOnAmbusherNightAbility(int position) { OnAmbusherNightAbility(position); }
    protected void RaiseOnGuardianAngelProtection(int position) { OnGuardianAngelProtection(position); }
    /// <summary>
    /// For example, (false, 2) reaches handlers as not holding the necronomicon with 2 nights left.
    /// (true, 0) would report holding it.
    /// </summary>
    protected void RaiseOnHasNecronomicon(bool hasNecronomicon, int nightsUntilNecronomicon) { OnHasNecronomicon(hasNecronomicon, nightsUntilNecronomicon); }
    protected void RaiseOnPsychicNightAbility(List<int> positions) { OnPsychicNightAbility(positions); }
    protected void RaiseOnTrapperNightAbility(int eventData) { OnTrapperNightAbility(eventData); }
    protected void RaiseOnTrapperTrapReady(TrapStatus status) { OnTrapperTrapReady(status); }
    protected void RaiseOnPestilenceConversion() { OnPestilenceConversion(); }
    protected void RaiseOnJuggernautKills(int kills) { OnJuggernautKills(kills); }
    protected void RaiseOnCovenGotNecronomicon(int position) { OnCovenGotNecronomicon(position); }
    /// <summary>
    /// For example, the necronomicon passing from position 3 to position 9 is raised as (3, 9).
    /// </summary>
    protected void RaiseOnNecronomiconChangedHands(int lostPosition, int gainedPosition) { OnNecronomiconChangedHands(lostPosition, gainedPosition); }
    protected void RaiseOnGuardianAngelPromoted() { OnGuardianAngelPromoted(); }
    protected void RaiseOnVIPTarget(int position) { OnVIPTarget(position); }
    protected void RaiseOnLoverTarget(int position) { OnLoverTarget(position); }
    protected void RaiseOnPlaugeSpread(int position) { OnPlaugeSpread(position); }
    protected void RaiseOnRivalTarget(int position) { OnRivalTarget(position); }
    protected void RaiseOnPirateDuel() { OnPirateDuel(); }
    protected void RaiseOnDuelTarget(int position) { OnDuelTarget(position); }
    protected void RaiseOnRoleChanged(Player player) { OnRoleChanged(player); }
    protected void RaiseOnPirateDuelOutcome(PirateDuelAttack attack, PirateDuelDefense defense) { OnPirateDuelOutcome(attack, defense); }
    /// <summary>
    /// The list is forwarded by reference. A handler that keeps it sees any later changes the
    /// subclass makes to that same list.
    /// </summary>
    protected void RaiseOnAbilityTargetsChanged(List<Player> abilityTargets) { OnAbilityTargetsChanged(abilityTargets); }
    protected void RaiseOnRoleLotsInfo(List<RoleLotInfo> roleLotInfo) { OnRoleLotsInfo(roleLotInfo); }
    /// <summary>
    /// A single flag reaches handlers. Nothing here tracks the previous value, so repeated calls
    /// with the same flag invoke handlers again.
    /// </summary>
    protected void RaiseOnVampiresCanConvert(bool canConvert) { OnVampiresCanConvert(canConvert); }
    protected void RaiseOnScrollConsumed(int scrollId) { OnScrollConsumed(scrollId); }
    /// <summary>
    /// For example, taunt 12 at position 4 is raised as (12, 4). A handler that expects the Taunt
    /// action's order would read these backwards.
    /// </summary>
    protected void RaiseOnTauntActivated(int tauntId, int position) { OnTauntActivated(tauntId, position); }
    /// <summary>
    /// This helper and RaiseOnFacebookShareWin follow the same pattern. The id is forwarded
    /// unchanged, and any sharing happens only in handlers attached to the delegate.
    /// </summary>
    protected void RaiseOnFacebookShareAchievement(int achievementId) { OnFacebookShareAchievement(achievementId);  }
    protected void RaiseOnFacebookShareWin(int winningGroupId) { OnFacebookShareWin(winningGroupId); }
    #endregion
}
