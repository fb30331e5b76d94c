/*
 * Drives game events locally by raising the base GameService events directly instead of waiting
 * for network messages. The constructor fills a table that maps each game phase to the event it
 * should raise. StartPhase records the new phase, announces the change, then runs that table
 * entry. Day and night counters live on ActiveGameState and only the transition entries advance
 * them, so phases must be started in game order for the numbers to line up. The other public
 * methods each forward a scripted event, and DebugChatStrings fires a fixed batch of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugGameService : GameService
{
    /// <summary>
    /// Phases without an entry, such as LastWords, get only the phase-changed event when started.
    /// </summary>
    private Dictionary<GameState.Phase, System.Action> gamePhaseEvents = new Dictionary<GameState.Phase, System.Action>();

    public DebugGameService(INetworkService networkService, BMG.IServiceLogger logger) : base(networkService, logger)
    {
        // Add throws on a duplicate key, so each phase may appear only once in this table.
        gamePhaseEvents.Add(GameState.Phase.RoleInfo,           new System.Action(RaiseOnRoleInfo));
        gamePhaseEvents.Add(GameState.Phase.FirstDay,           new System.Action(RaiseOnFirstDay));
        // Counters change only inside transition entries: DayNumber 1 becomes 2 here, and the next
        // Day entry reports 2 without changing it.
        gamePhaseEvents.Add(GameState.Phase.FirstDayTransition, new System.Action(() => { ActiveGameState.DayNumber++; RaiseOnFirstDayTransition(); }));
        gamePhaseEvents.Add(GameState.Phase.Day,                new System.Action(() => RaiseOnDay               (ActiveGameState.DayNumber)));
        gamePhaseEvents.Add(GameState.Phase.DayTransition,      new System.Action(() => RaiseOnDayTransition     (++ActiveGameState.DayNumber)));
        gamePhaseEvents.Add(GameState.Phase.NightTransition,    new System.Action(() => RaiseOnNightTransition   (++ActiveGameState.NightNumber)));
        gamePhaseEvents.Add(GameState.Phase.Night,              new System.Action(() => RaiseOnNight             (ActiveGameState.NightNumber)));
        gamePhaseEvents.Add(GameState.Phase.Discussion,         new System.Action(RaiseOnDiscussion));
        gamePhaseEvents.Add(GameState.Phase.DefenseTransition,  new System.Action(RaiseOnDefenseTransition));
        gamePhaseEvents.Add(GameState.Phase.Defense,            new System.Action(RaiseOnStartDefense));
        // Voting always gets a fixed 30 and Innocent fixed zeros, whatever the game mode's timings
        // are.
        gamePhaseEvents.Add(GameState.Phase.Voting,             new System.Action(() => RaiseOnVoting(30)));
        gamePhaseEvents.Add(GameState.Phase.Judgement,          new System.Action(RaiseOnStartJudgement));
        gamePhaseEvents.Add(GameState.Phase.Innocent,           new System.Action(() => RaiseOnInnocent(0,0)));
    }

    public void Start()
    {
        RaiseOnCustomizationsReceived();
    }

    public void StartPhase(GameState.Phase phase)
    {
        // The phase is stored before either event fires, so handlers of both see the new
        // CurrentPhase.
        ActiveGameState.CurrentPhase = phase;
        RaiseOnGamePhaseChanged();

        if (gamePhaseEvents.ContainsKey(phase))
            gamePhaseEvents[phase].Invoke();
    }

    public void RoleLotInfo(List<RoleLotInfo> roleLots) { RaiseOnRoleLotsInfo(roleLots); }

    public void RoleList() { RaiseOnRoleList(); }

    public void WhoDiedAndHow(PlayerDeathInfo info)
    {
        // For a lynched player the trial position is reset to -1 before listeners hear of the
        // death.
        if (info.WasLynched)
            ActiveGameState.TrialPosition = -1;

        RaiseOnPlayerDied(info);
    }
    public void TellLastWill(PlayerDeathInfo info) { RaiseOnTellLastWill(info.Player); }

    public void TellDeathNote(PlayerDeathInfo info) { RaiseOnDeathNote(info.Player); }

    public void SetCustomizationsReceived(bool received) { CustomizationsReceived = received; }

    /// <summary>
    /// Moves the phase to LastWords through the base class, then announces the guilty verdict with
    /// the fixed counts 0 and 13.
    /// </summary>
    public void Guilty()
    {
        SetGamePhase(GameState.Phase.LastWords);
        RaiseOnGuilty(0, 13);
    }

    /// <summary>
    /// Reports whichever player ActiveGameState currently holds as on trial; nothing in this class
    /// sets it.
    /// </summary>
    public void LynchUser() { RaiseOnPlayerLynched(ActiveGameState.PlayerOnTrial); }

    public void Vote(int position, int vote)
    {
        RaiseOnTellJudgmentVotes(position, vote);
    }

    public void DebugChatStrings()
    {
        // Set first so handlers that read the trial position during the batch find position 2. The
        // batch needs at least one player and a role at index 1 of ActiveGameRules.Roles, or the
        // indexing fails.
        ActiveGameState.TrialPosition = 2;

        RaiseOnUserLeftGame(ActiveGameState.Players[0]);
        RaiseOnStringTableMessage(0);
        RaiseOnUserVoted(0, 1);
        RaiseOnUserChangedVote(0, 1, 2);
        RaiseOnUserCanceledVote(0, 2);
        RaiseOnFullMoonNight();
        RaiseOnTellJudgmentVotes(0, 1);
        RaiseOnTellJudgmentVotes(1, 2);
        RaiseOnTellJudgmentVotes(2, 3);
        RaiseOnInnocent(3, 1);
        RaiseOnGuilty(1, 3);
        RaiseOnLookoutNightAbilityMessage(0);
        RaiseOnSpyNightInfo(new int[]{ 6, 8 });
        RaiseOnBeingJailed();
        RaiseOnJailedTarget(0, false);
        RaiseOnJudgementVoted(0);
        RaiseOnChangedJudgementVote(0);
        RaiseOnCanceledJudgementVote(0);
        RaiseOnExecutionerCompletedGoal();
        RaiseOnJesterCompletedGoal();
        RaiseOnMayorRevealed(0);
        RaiseOnTellTownAmnesiacChangedRole(ActiveGameRules.Roles[1]);
        RaiseOnTrapperTrapReady(TrapStatus.Building);
        
        RaiseOnVampiresCanConvert(false);
        RaiseOnVampiresCanConvert(true);
        RaiseOnMediumCommunicating();

        RaiseOnTellJanitorTargetsRole(0);
        RaiseOnTellJanitorTargetsWill(0, "Will Text");
        RaiseOnMafiosoPromoted();
        RaiseOnMafiaPromoted();
        RaiseOnExecutionerConverted();
        RaiseOnMafiaWasJailed(0);
        RaiseOnInvalidName(1);
        RaiseOnInvalidName(2);
        RaiseOnVigilanteKilledTown();
        RaiseOnNotifyUsersOfPrivateMessage(0, 1);
        RaiseOnPrivateMessageCommunicated(0, 1, "Private Message");
        RaiseOnSpyNightAbilityMessage(1, 0);
        RaiseOnSpyNightAbilityMessage(2, 0);
        RaiseOnOneDayBeforeStalemate();
        RaiseOnVampireHunterPromoted();
        RaiseOnVampireVisited(0);
        RaiseOnTrackerNightAbility(0);
        RaiseOnAmbusherNightAbility(0);
        RaiseOnGuardianAngelProtection(0);
        RaiseOnHasNecronomicon(false, 2);
        RaiseOnHasNecronomicon(false, 1);
        RaiseOnHasNecronomicon(true, 0);
        RaiseOnCovenGotNecronomicon(1);
        RaiseOnNecronomiconChangedHands(0, 1);
        RaiseOnPsychicNightAbility(new List<int>() { 0, 1, 2 });
        RaiseOnPsychicNightAbility(new List<int>() { 0, 1 });
        RaiseOnTrapperNightAbility(0);
        RaiseOnPestilenceConversion();
        RaiseOnJuggernautKills(1);
        RaiseOnJuggernautKills(2);
        RaiseOnJuggernautKills(3);
        RaiseOnJuggernautKills(4);
        RaiseOnGuardianAngelPromoted();
        RaiseOnVIPTarget(ActiveGameState.Me.Position);
        // Targets the local player first, then a position that always differs from it.
        RaiseOnVIPTarget(ActiveGameState.Me.Position == 0 ? 1 : 0);
        RaiseOnLoverTarget(0);
        RaiseOnRivalTarget(0);
        RaiseOnPlaugeSpread(0);
    }
}
