/*
 * Keeps the client's view of a running match in step with the server and sends the local player's
 * actions back to it. The constructor subscribes one handler per server message type. Each handler
 * casts the incoming message to its concrete type, updates ActiveGameState (players, tags, phase,
 * counters, roles looked up in ActiveGameRules) and then raises a matching event. The public
 * methods send outgoing messages and mirror some of them locally, such as ability targets, votes,
 * wills and notes. Order matters: PickNames replaces the whole game state, the customization and
 * name messages fill the Players list, and RoleAndPosition sets Me, which many later handlers
 * dereference without a null check. The UserLeftGame subscription exists only from role assignment
 * until game over or leaving.
 */
using BMG;
using Client.Game;
using Client.Global;
using Server;
using PrivateMessage = Server.PrivateMessage;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handlers read ActiveGameRules by index (GameModes, Roles, RoleConversions), so SetGameRules must
/// run before the first PickNames message arrives or those lookups fail.
/// </summary>
public class GameService : IGameService
{
    /// <summary>
    /// Used both to send player actions and to add or remove handler subscriptions; it is
    /// protected, so derived classes share the same connection.
    /// </summary>
    protected INetworkService networkService_;
    /// <summary>
    /// Used only for warnings: unknown private-message source types and the handlers that only log
    /// the message type.
    /// </summary>
    private IServiceLogger logger_;

    /// <summary>
    /// Every subscription is made here once, except UserLeftGame, which OnServerRoleAndPosition
    /// adds and LeaveGame and OnServerSomeoneHasWon remove. No other subscription is removed in
    /// this class.
    /// </summary>
    public GameService(INetworkService networkService, IServiceLogger logger)
    {
        networkService_ = networkService;
        logger_ = logger;
        networkService_.RegisterCallback(MessageType.DeathAnimationsChosen, OnServerDeathAnimationsChosen);
        networkService_.RegisterCallback(MessageType.CharactersChosen, OnServerCharactersChosen);
        networkService_.RegisterCallback(MessageType.PetsChosen, OnServerPetsChosen);
        networkService_.RegisterCallback(MessageType.HousesChosen, OnServerHousesChosen);
        networkService_.RegisterCallback(MessageType.PickNames, OnServerPickNames);
        networkService_.RegisterCallback(MessageType.RoleLotsInfo, OnServerRoleLotsInfo);
        networkService_.RegisterCallback(MessageType.HowManyAbilitiesLeft, OnServerHowManyAbilitiesLeft);
        networkService_.RegisterCallback(MessageType.NamesAndPositions, OnServerNamesAndPositions);
        networkService_.RegisterCallback(MessageType.RoleAndPosition, OnServerRoleAndPosition);
        networkService_.RegisterCallback(MessageType.RoleList, OnServerRoleList);
        networkService_.RegisterCallback(MessageType.FirstDayTransition, OnServerFirstDayTransition);
        networkService_.RegisterCallback(MessageType.StartFirstDay, OnServerStartFirstDay);
        networkService_.RegisterCallback(MessageType.StartNightTransition, OnServerStartNightTransition);
        networkService_.RegisterCallback(MessageType.StartNight, OnServerStartNight);
        networkService_.RegisterCallback(MessageType.StartDayTransition, OnServerStartDayTransition);
        networkService_.RegisterCallback(MessageType.StartDay, OnServerStartDay);
        networkService_.RegisterCallback(MessageType.StartDiscussion, OnServerStartDiscussion);
        networkService_.RegisterCallback(MessageType.StartVoting, OnServerStartVoting);
        networkService_.RegisterCallback(MessageType.StartDefenseTransition, OnServerStartDefenseTransition);
        networkService_.RegisterCallback(MessageType.StartDefense, OnServerStartDefense);
        networkService_.RegisterCallback(MessageType.WhoDiedAndHow, OnServerWhoDiedAndHow);
        networkService_.RegisterCallback(MessageType.TellLastWill, OnServerTellLastWill);
        networkService_.RegisterCallback(MessageType.SomeoneHasWon, OnServerSomeoneHasWon);
        networkService_.RegisterCallback(MessageType.UserVoted, OnServerUserVoted);
        networkService_.RegisterCallback(MessageType.UserChangedVote, OnServerUserChangedVote);
        networkService_.RegisterCallback(MessageType.UserCanceledVote, OnServerUserCanceledVote);
        networkService_.RegisterCallback(MessageType.StartJudgement, OnServerStartJudgement);
        networkService_.RegisterCallback(MessageType.TellJudgementVotes, OnServerTellJudgementVotes);
        networkService_.RegisterCallback(MessageType.JudgementVoted, OnServerJudgementVoted);
        networkService_.RegisterCallback(MessageType.ChangedJudgementVote, OnServerChangedJudgementVote);
        networkService_.RegisterCallback(MessageType.CanceledJudgementVote, OnServerCanceledJudgementVote);
        networkService_.RegisterCallback(MessageType.TrialNotGuilty, OnServerTrialNotGuilty);
        networkService_.RegisterCallback(MessageType.TrialGuilty, OnServerTrialGuilty);
        networkService_.RegisterCallback(MessageType.AfterGameScreenData, OnServerAfterGameScreenData);
        networkService_.RegisterCallback(MessageType.AfterGameScreenChat, OnServerAfterGameScreenChat);
        networkService_.RegisterCallback(MessageType.AfterGameScreenUserInfo, OnServerAfterGameScreenUserInfo);
        networkService_.RegisterCallback(MessageType.UserDisconnected, OnServerUserDisconnected);
        networkService_.RegisterCallback(MessageType.FullMoonNight, OnServerFullMoonNight);
        networkService_.RegisterCallback(MessageType.StringTableMessage, OnServerStringTableMessage);
        networkService_.RegisterCallback(MessageType.UserChosenName, OnServerUserChosenName);
        networkService_.RegisterCallback(MessageType.LookoutNightAbilityMessage, OnServerLookoutNightAbilityMessage);
        networkService_.RegisterCallback(MessageType.UserDied, OnServerUserDied);
        networkService_.RegisterCallback(MessageType.Resurrection, OnServerResurrection);
        networkService_.RegisterCallback(MessageType.OtherMafia, OnServerOtherMafia);
        networkService_.RegisterCallback(MessageType.TellTownAmnesiacChangedRole, OnServerTellTownAmnesiacChangedRole);
        networkService_.RegisterCallback(MessageType.AmnesiacChangedRole, OnServerAmnesiacChangedRole);
        networkService_.RegisterCallback(MessageType.BroughtBackToLife, OnServerBroughtBackToLife);
        networkService_.RegisterCallback(MessageType.BeingJailed, OnServerBeingJailed);
        networkService_.RegisterCallback(MessageType.JailedTarget, OnServerJailedTarget);
        networkService_.RegisterCallback(MessageType.ExecutionerCompletedGoal, OnServerExecutionerCompletedGoal);
        networkService_.RegisterCallback(MessageType.JesterCompletedGoal, OnServerJesterCompletedGoal);
        networkService_.RegisterCallback(MessageType.MayorRevealed, OnServerMayorRevealed);
        networkService_.RegisterCallback(MessageType.MayorRevealedAndAlreadyVoted, OnServerMayorRevealedAndAlreadyVoted);
        networkService_.RegisterCallback(MessageType.MediumTalkingToUs, OnServerMediumTalkingToUs);
        networkService_.RegisterCallback(MessageType.MediumCommunicating, OnServerMediumCommunicating);
        // The mafia targeting message type is routed to the faction-named handler, which forwards
        // the target info unchanged.
        networkService_.RegisterCallback(MessageType.MafiaTargeting, OnServerFactionTargeting);
        networkService_.RegisterCallback(MessageType.TellJanitorTargetsRole, OnServerTellJanitorTargetsRole);
        networkService_.RegisterCallback(MessageType.TellJanitorTargetsWill, OnServerTellJanitorTargetsWill);
        networkService_.RegisterCallback(MessageType.MafiosoPromoted, OnServerMafiosoPromoted);
        // This message tells the other faction members about someone else's promotion; the handler
        // changes that player's role rather than Me's.
        networkService_.RegisterCallback(MessageType.MafiosoPromotedTellMafia, OnServerMafiosoPromotedUpdateMafia);
        networkService_.RegisterCallback(MessageType.MafiaPromoted, OnServerMafiaPromoted);
        // Same pattern as the mafioso variant above, keyed by its own message type in
        // RoleConversions.
        networkService_.RegisterCallback(MessageType.MafiaPromotedTellMafia, OnServerMafiaPromotedUpdateMafia);
        networkService_.RegisterCallback(MessageType.ExecutionerConverted, OnServerExecutionerConverted);
        networkService_.RegisterCallback(MessageType.AmnesiacConvertedToMafiaOrWitch, OnServerAmnesiacConvertedToMafiaOrWitch);
        networkService_.RegisterCallback(MessageType.MafiaWasJailed, OnServerMafiaWasJailed);
        networkService_.RegisterCallback(MessageType.InvalidName, OnServerInvalidName);

        // These three messages feed the lynch, death-note and revive flows; revival is the only
        // path in this class that clears the Dead tag.
        networkService_.RegisterCallback(MessageType.LynchUser, OnServerLynchUser);
        networkService_.RegisterCallback(MessageType.DeathNote, OnServerDeathNote);
        networkService_.RegisterCallback(MessageType.ResurrectionSetAlive, OnServerResurrectionSetAlive);

        networkService_.RegisterCallback(MessageType.UserLeftDuringSelection, OnServerUserLeftDuringSelection);
        networkService_.RegisterCallback(MessageType.VigilanteKilledTown, OnServerVigilanteKilledTown);

        networkService_.RegisterCallback(MessageType.NotifyPrivateMessage, OnServerNotifyPrivateMessage);
        networkService_.RegisterCallback(MessageType.PrivateMessage, OnServerPrivateMessage);
        networkService_.RegisterCallback(MessageType.EarnedAchievements, OnServerEarnedAchievements);

        networkService_.RegisterCallback(MessageType.SpyNightAbility, OnServerSpyNightAbility);
        networkService_.RegisterCallback(MessageType.OneDayBeforeStalemate, OnServerOneDayBeforeStalemate);
        networkService_.RegisterCallback(MessageType.FacebookShareAchievement, OnServerFacebookShareAchievement);
        networkService_.RegisterCallback(MessageType.FacebookShareWin, OnServerFacebookShareWin);
        networkService_.RegisterCallback(MessageType.IdentifyMessage, OnServerIdentifyMessage);

        networkService_.RegisterCallback(MessageType.VampireHunterPromoted, OnServerVampireHunterPromoted);
        networkService_.RegisterCallback(MessageType.VampirePromoted, OnServerVampirePromoted);
        networkService_.RegisterCallback(MessageType.OtherVampires, OnServerOtherVampires);
        networkService_.RegisterCallback(MessageType.AddVampire, OnServerAddVampire);
        networkService_.RegisterCallback(MessageType.VampiresCanConvert, OnServerVampiresCanConvert);
        networkService_.RegisterCallback(MessageType.VampireDied, OnServerVampireDied);
        networkService_.RegisterCallback(MessageType.VampireVisitedMessage, OnServerVampireVisited);

        networkService_.RegisterCallback(MessageType.TauntResult, OnServerTauntResult);
        networkService_.RegisterCallback(MessageType.TauntActivated, OnServerTauntActivated);
        networkService_.RegisterCallback(MessageType.TauntConsumed, OnServerTauntConsumed);

        networkService_.RegisterCallback(MessageType.TrackerNightAbility, OnServerTrackerNightAbility);
        networkService_.RegisterCallback(MessageType.AmbusherNightAbility, OnServerAmbusherNightAbility);
        networkService_.RegisterCallback(MessageType.GuardianAngelProtection, OnServerGuardianAngelProtection);
        networkService_.RegisterCallback(MessageType.PirateDuel, OnServerPirateDuel);
        networkService_.RegisterCallback(MessageType.DuelTarget, OnServerDuelTarget);

        networkService_.RegisterCallback(MessageType.PotionMasterPotions, OnServerPotionMasterPotions);
        networkService_.RegisterCallback(MessageType.HasNecronomicon, OnServerHasNecronomicon);
        networkService_.RegisterCallback(MessageType.OtherWitches, OnServerOtherWitches);
        networkService_.RegisterCallback(MessageType.PsychicNightAbility, OnServerPsychicNightAbility);
        networkService_.RegisterCallback(MessageType.TrapperNightAbility, OnServerTrapperNightAbility);
        networkService_.RegisterCallback(MessageType.TrapperTrapReady, OnServerTrapperTrapReady);
        networkService_.RegisterCallback(MessageType.PestilenceConversion, OnServerPestilenceConversion);
        networkService_.RegisterCallback(MessageType.JuggernautKills, OnServerJuggernautKills);
        networkService_.RegisterCallback(MessageType.CovenGotNecronomicon, OnServerCovenGotNecronomicon);
        networkService_.RegisterCallback(MessageType.GuardianAngelPromoted, OnServerGuardianAngelPromoted);
        networkService_.RegisterCallback(MessageType.VIPPlayer, OnServerVIPPlayer);
        networkService_.RegisterCallback(MessageType.PirateDuelOutcome, OnServerPirateDuelOutcome);
        networkService_.RegisterCallback(MessageType.GhoulRotted, OnServerGhoulRotted);
        networkService_.RegisterCallback(MessageType.LoverTarget, OnServerLoverTarget);
        // The message type and handler names keep this spelling; a rename must match the
        // MessageType member.
        networkService_.RegisterCallback(MessageType.PlaugeSpread, OnServerPlaugeSpread);
        networkService_.RegisterCallback(MessageType.RivalTarget, OnServerRivalTarget);
        networkService_.RegisterCallback(MessageType.JailorDeathNote, OnServerJailorDeathNote);
        networkService_.RegisterCallback(MessageType.ScrollConsumed, OnServerScrollConsumed);
        networkService_.RegisterCallback(MessageType.SpyNightInfo, OnServerSpyNightInfo);
    }

    /// <summary>
    /// Writes into the current game state only; OnServerPickNames later replaces ActiveGameState
    /// and sets GameMode from the rules, so a value set before that message is lost.
    /// </summary>
    public override void SetGameMode(GameMode mode)
    {
        ActiveGameState.GameMode = mode;
    }

    /// <summary>
    /// Every later role, mode and conversion lookup reads from these rules, so replacing them
    /// mid-game changes what later messages resolve to.
    /// </summary>
    public override void SetGameRules(GameRules gameRules)
    {
        ActiveGameRules = gameRules;
    }

    /// <summary>
    /// Grows the Players list so that each player's list index equals the position given to its
    /// constructor. Example: with 3 players and index 5, it adds Player(3), Player(4) and
    /// Player(5), then returns the last. An index below Count adds nothing. A negative index makes
    /// the list indexer throw.
    /// </summary>
    protected Player GetOrCreatePlayerAt(int index)
    {
        // The bound is re-read after each Add, so the loop stops once the list holds index + 1
        // entries.
        for (int i = ActiveGameState.Players.Count; i <= index; ++i)
        {
            ActiveGameState.Players.Add(new Player(i));
        }
        return ActiveGameState.Players[index];
    }

    /// <summary>
    /// The phase is stored before the event is raised, so listeners that read
    /// ActiveGameState.CurrentPhase see the new value.
    /// </summary>
    protected void SetGamePhase(GameState.Phase phase)
    {
        ActiveGameState.CurrentPhase = phase;
        RaiseOnGamePhaseChanged();
    }

    /// <summary>
    /// The subscription is removed first, so no UserLeftGame message reaches this service after the
    /// player has asked to return home.
    /// </summary>
    public override void LeaveGame()
    {
        networkService_.UnregisterCallback(MessageType.UserLeftGame, OnServerUserLeftGame);
        networkService_.SendMessage(new ReturnHomeMessage());
    }
    
    /// <summary>
    /// Only notifies the server; no local game or end-game state is touched here.
    /// </summary>
    public override void LeaveEndGame()
    {
        networkService_.SendMessage(new LeaveGameMessage());
    }

    public override void PickName(string name)
    {
        networkService_.SendMessage(new RequestNameMessage(name));
    }

    /// <summary>
    /// targetId is a 1-based slot number stored at index targetId - 1 of Me.AbilityTargets.
    /// Example: with an empty list and targetId 2, the while loop adds two nulls, slot index 1 is
    /// set to the player, and a NightTargetSecondMessage is sent. The server message is sent even
    /// when the position check fails and the local list is left unchanged. A targetId other than 1
    /// or 2 updates only the local list.
    /// </summary>
    public override void TargetPosition(int targetId, int position)
    {
        if (position <= ActiveGameState.Players.Count)
        {
            // A Count greater than targetId means slots exist after this one, so those are cleared
            // through CancelTarget before this slot is written.
            if (ActiveGameState.Me.AbilityTargets.Count > targetId)
            {
                CancelTarget(targetId);
            }

            // Pads with null so that the assignment to targetId - 1 below is always in range.
            while (targetId > ActiveGameState.Me.AbilityTargets.Count)
            {
                ActiveGameState.Me.AbilityTargets.Add(null);
            }
            ActiveGameState.Me.AbilityTargets[targetId - 1] = ActiveGameState.Players[position];
            RaiseOnAbilityTargetsChanged(ActiveGameState.Me.AbilityTargets);
        }
        // Slot 1 sends a day target in every phase except Night, including the transition phases;
        // slot 2 always sends the second night target.
        if (targetId == 1)
        {
            if (ActiveGameState.CurrentPhase != GameState.Phase.Night)
            {
                networkService_.SendMessage(new DayTargetMessage(position));
            }
            else
            {
                networkService_.SendMessage(new NightTargetMessage(position));
            }
        }
        else if (targetId == 2)
        {
            networkService_.SendMessage(new NightTargetSecondMessage(position));
        }
    }

    /// <summary>
    /// targetId must be at least 1: RemoveRange starts at targetId - 1 and throws for a negative
    /// start. Every slot from targetId onward is first re-sent through TargetPosition with the
    /// fixed position 29, and then those slots are removed. Example: with 3 slots and targetId 2,
    /// RemoveRange(1, 2) leaves one slot. The loop bound re-reads Count on each pass, and
    /// TargetPosition can itself add slots.
    /// </summary>
    public override void CancelTarget(int targetId)
    {
        for (int i = targetId; i <= ActiveGameState.Me.AbilityTargets.Count; ++i)
        {
            TargetPosition(i, 29);
        }
        ActiveGameState.Me.AbilityTargets.RemoveRange(targetId - 1, ActiveGameState.Me.AbilityTargets.Count - (targetId - 1));
        RaiseOnAbilityTargetsChanged(ActiveGameState.Me.AbilityTargets);
    }

    /// <summary>
    /// The message is sent before the lookup, so an out-of-range position still reaches the server
    /// and then throws here.
    /// </summary>
    public override void VoteForPlayer(int position)
    {
        networkService_.SendMessage(new VoteTargetMessage(position));
        ActiveGameState.Me.VoteTarget = ActiveGameState.Players[position];
    }

    /// <summary>
    /// Does nothing when no vote is recorded. Otherwise it sends a VoteTargetMessage for the same
    /// position as the recorded vote and then clears the local target.
    /// </summary>
    public override void CancelVoteForPlayer()
    {
        if (ActiveGameState.Me.VoteTarget != null)
        {

            networkService_.SendMessage(new VoteTargetMessage(ActiveGameState.Me.VoteTarget.Position));
            ActiveGameState.Me.VoteTarget = null;
        }
    }

    /// <summary>
    /// Neither judgement method records the choice locally; the server's judgement messages are the
    /// only source of tallies.
    /// </summary>
    public override void JudgeGuilty()
    {
        networkService_.SendMessage(new VoteGuiltyMessage());
    }

    public override void JudgeInnocent()
    {
        networkService_.SendMessage(new VoteInnocentMessage());
    }

    /// <summary>
    /// Sends only when the text changes, so repeated saves of the same will cost no traffic. The
    /// comparison is ordinal string equality, so null and empty count as different.
    /// </summary>
    public override void SetLastWill(string will)
    {
        if (ActiveGameState.Me.LastWill != will)
        {
            ActiveGameState.Me.LastWill = will;
            networkService_.SendMessage(new SendLastWillMessage(will));
        }
    }

    /// <summary>
    /// The forged will is kept on the game state rather than on Me, and it is sent only when it
    /// differs from the stored value.
    /// </summary>
    public override void SetForgedWill(string will)
    {
        if (will != ActiveGameState.ForgedWill)
        {
            ActiveGameState.ForgedWill = will;
            networkService_.SendMessage(new SendForgedWillMessage(ActiveGameState.ForgedWill));
        }
    }

    /// <summary>
    /// A negative position is always reported as not reported. FindLast serves only as an existence
    /// test, so duplicate entries in ReportedPlayers make no difference.
    /// </summary>
    public override bool IsPlayerAlreadyReported(int position)
    {
        bool alreadyReported = false;
        if (position > -1)
        {
            ReportedPlayerInfo reportedPlayer = ReportedPlayers.FindLast(f => f.Position == position);
            if (reportedPlayer != null)
            {
                alreadyReported = true;
            }
        }
        return alreadyReported;
    }

    /// <summary>
    /// Names whose trimmed length is 2 or less always return false. Otherwise both sides are
    /// trimmed and lowercased before comparing, so " Bob" matches "bob". A null argument, or a
    /// stored entry with a null AccountName, would throw on Trim.
    /// </summary>
    public override bool IsPlayerAlreadyReported(string accountname)
    {
        bool alreadyReported = false;
        if (accountname.Trim().Length > 2)
        {
            ReportedPlayerInfo reportedPlayer = ReportedPlayers.FindLast(f => f.AccountName.Trim().ToLower() == accountname.Trim().ToLower());
            if (reportedPlayer != null)
            {
                alreadyReported = true;
            }
        }
        return alreadyReported;
    }

    /// <summary>
    /// The report is sent and appended without checking IsPlayerAlreadyReported; callers that want
    /// to avoid duplicates must check first.
    /// </summary>
    public override void ReportPlayer(ReportedPlayerInfo reportedPlayerInfo)
    {
        networkService_.SendMessage(new SendReportMessage(
            reportedPlayerInfo.Position,
            reportedPlayerInfo.Reason,
            reportedPlayerInfo.Description));

        // Add to the list of ReportedPlayers
        Debug.LogFormat("Adding player to reported players list: {0}", reportedPlayerInfo.Position);
        // This goes to the Unity log through Debug rather than to logger_.
        ReportedPlayers.Add(reportedPlayerInfo);
    }

    /// <summary>
    /// Sends only when the note changes. The current role's NoteType picks the message: Jailor uses
    /// the jailor note message and every other type uses the default death note. Me.CurrentRole
    /// must be set.
    /// </summary>
    public override void SetMurderNote(string note)
    {
        if (ActiveGameState.Me.MurderNote != note)
        {
            ActiveGameState.Me.MurderNote = note;
            switch (ActiveGameState.Me.CurrentRole.NoteType)
            {
            case DeathNoteType.Jailor:
                networkService_.SendMessage(new SendJailorDeathNoteMessage(note));
                break;
            default:
                networkService_.SendMessage(new SendDeathNoteMessage(note));
                break;
            }
        }
    }

    /// <summary>
    /// Graveyard state is a purely local tag; no message goes to the server.
    /// OnServerResurrectionSetAlive clears it.
    /// </summary>
    public override void SetPlayerInGraveyard(Player player, bool isInGraveyard)
    {
        if (isInGraveyard)
        {
            player.Tags.Set(PlayerTag.Graveyard);
        }
        else
        {
            player.Tags.Unset(PlayerTag.Graveyard);
        }
    }

    /// <summary>
    /// Positions index Players directly, so the position must already exist.
    /// </summary>
    public override void SetPlayerInGraveyard(int position, bool isInGraveyard)
    {
        SetPlayerInGraveyard(ActiveGameState.Players[position], isInGraveyard);
    }

    /// <summary>
    /// Local tag only; it is spelled Burried and is removed again on resurrection.
    /// </summary>
    public override void BuryCorpse(int position)
    {
        ActiveGameState.Players[position].Tags.Set(PlayerTag.Burried);
    }

    /// <summary>
    /// These four methods only forward the choice to the server; any resulting state comes back
    /// through the handlers below.
    /// </summary>
    public override void ChoosePotion(PotionMasterPotionType potionType)
    {
        networkService_.SendMessage(new PotionChosenMessage(potionType));
    }

    public override void SetHypnotistChoice(int choice)
    {
        networkService_.SendMessage(new HypnotistChoiceMessage(choice));
    }

    public override void PirateSelection(int attack)
    {
        networkService_.SendMessage(new PirateDuelSelectionMessage(attack));
    }

    public override void Taunt(int position, int tauntId)
    {
        // The middle argument is the constant 1 as it stands; only the position and taunt id come
        // from the caller.
        networkService_.SendMessage(new TauntTargetMessage(position, 1, tauntId));
    }

    #region Server Callbacks

    /// <summary>
    /// Starts a new match: the whole GameState is replaced, so players, tags, counters, faction
    /// members and the ability cache from any previous game are dropped. Customization and name
    /// messages must therefore arrive after this one or they are lost. The mode id indexes
    /// ActiveGameRules.GameModes.
    /// </summary>
    protected void OnServerPickNames(BaseMessage msg)
    {
        PickNamesMessage pickNamesMessage = (PickNamesMessage)msg;

        ActiveGameState = new GameState();

        ActiveGameState.GameMode = ActiveGameRules.GameModes[pickNamesMessage.GameMode];

        RaiseOnGameStarted(pickNamesMessage.GameMode);
    }

    protected void OnServerRoleLotsInfo(BaseMessage msg)
    {
        RoleLotsInfoMessage roleLotsInfoMessage = (RoleLotsInfoMessage)msg;

        RaiseOnRoleLotsInfo(roleLotsInfoMessage.RoleLots);
    }

    /// <summary>
    /// Each entry maps a player position to an id. GetOrCreatePlayerAt is used because these
    /// messages can arrive before the players exist. The int value is cast straight to the
    /// DeathAnimation enum.
    /// </summary>
    protected void OnServerDeathAnimationsChosen(BaseMessage msg)
    {
        DeathAnimationsChosenMessage deathAnimationsChosenMessage = (DeathAnimationsChosenMessage)msg;

        foreach (KeyValuePair<int, int> entry in deathAnimationsChosenMessage.DeathAnimations)
        {
            GetOrCreatePlayerAt(entry.Key).DeathAnimation = (DeathAnimation)entry.Value;
        }
    }

    protected void OnServerCharactersChosen(BaseMessage msg)
    {
        CharactersChosenMessage charactersChosenMessage = (CharactersChosenMessage)msg;

        foreach (KeyValuePair<int, int> entry in charactersChosenMessage.Characters)
        {
            GetOrCreatePlayerAt(entry.Key).CharacterId = entry.Value;
        }
    }

    /// <summary>
    /// Of the customization handlers, only this one sets CustomizationsReceived and raises the
    /// event. Data from houses or other customization messages that arrive after it is not yet
    /// present when listeners run.
    /// </summary>
    protected void OnServerPetsChosen(BaseMessage msg)
    {
        PetsChosenMessage petsChosenMessage = (PetsChosenMessage)msg;

        foreach (KeyValuePair<int, int> entry in petsChosenMessage.Pets)
        {
            GetOrCreatePlayerAt(entry.Key).PetId = entry.Value;
        }

        CustomizationsReceived = true;
        RaiseOnCustomizationsReceived();
    }

    protected void OnServerHousesChosen(BaseMessage msg)
    {
        HousesChosenMessage housesChosenMessage = (HousesChosenMessage)msg;

        foreach (KeyValuePair<int, int> entry in housesChosenMessage.Houses)
        {
            GetOrCreatePlayerAt(entry.Key).HouseId = entry.Value;
        }
    }

    /// <summary>
    /// Before the role is known, the count is parked in cachedAbilitiesRemaining, which
    /// OnServerRoleAndPosition copies into Me. Example: a count of 3 arrives early, is cached, and
    /// becomes Me.AbilitiesRemaining = 3 when the role arrives. After that, the count is written to
    /// Me directly and the cache is no longer updated.
    /// </summary>
    protected void OnServerHowManyAbilitiesLeft(BaseMessage msg)
    {
        HowManyAbilitiesLeftMessage howManyAbilitiesLeftMessage = (HowManyAbilitiesLeftMessage)msg;

        if (ActiveGameState.Me != null &&
            ActiveGameState.Me.CurrentRole != null)
        {
            ActiveGameState.Me.AbilitiesRemaining = howManyAbilitiesLeftMessage.AbilityCount;
        }
        else
        {
            ActiveGameState.cachedAbilitiesRemaining = howManyAbilitiesLeftMessage.AbilityCount;
        }
    }

    /// <summary>
    /// Creates the player on demand; OnServerUserChosenName indexes Players directly, so it depends
    /// on this or a customization message having created the slot.
    /// </summary>
    protected void OnServerNamesAndPositions(BaseMessage msg)
    {
        NamesAndPositionsMessage namesAndPositionsMessage = (NamesAndPositionsMessage)msg;

        GetOrCreatePlayerAt(namesAndPositionsMessage.Position).Name = namesAndPositionsMessage.PlayerName;
    }

    /// <summary>
    /// Me is taken from Players by position, so that player must already exist. The role is
    /// resolved from the rules, and the ability count comes from the earlier cache.
    /// </summary>
    protected void OnServerRoleAndPosition(BaseMessage msg)
    {
        RoleAndPositionMessage roleAndPositionMessage = (RoleAndPositionMessage)msg;

        ActiveGameState.Me = ActiveGameState.Players[roleAndPositionMessage.Position];
        ActiveGameState.Me.CurrentRole = ActiveGameRules.Roles[roleAndPositionMessage.RoleId];
        ActiveGameState.Me.AbilitiesRemaining = ActiveGameState.cachedAbilitiesRemaining;

        // A goal target is tagged on the target player and stored on Me. Only roles tagged
        // GoalTargetIsFixedTarget also get it as FixedTarget, which OnServerStartDay then keeps
        // from being cleared.
        if (roleAndPositionMessage.TargetPosition != null)
        {
            ActiveGameState.Players[roleAndPositionMessage.TargetPosition.Value].Tags.Set(PlayerTag.GoalTarget);
            ActiveGameState.Me.GoalTarget = ActiveGameState.Players[roleAndPositionMessage.TargetPosition.Value];
            if (ActiveGameState.Me.CurrentRole.Tags.IsSet(RoleTag.GoalTargetIsFixedTarget))
            {
                ActiveGameState.Me.FixedTarget = ActiveGameState.Players[roleAndPositionMessage.TargetPosition.Value];
            }
        }

        // Departures are tracked only from role assignment on; LeaveGame and OnServerSomeoneHasWon
        // remove this subscription again.
        networkService_.RegisterCallback(MessageType.UserLeftGame, OnServerUserLeftGame);

        // The phase changes before the role-info event, so listeners see RoleInfo as the current
        // phase.
        SetGamePhase(GameState.Phase.RoleInfo);
        RaiseOnRoleInfo();
    }

    /// <summary>
    /// Roles are appended, not replaced; the list starts empty only because OnServerPickNames
    /// creates a fresh GameState.
    /// </summary>
    protected void OnServerRoleList(BaseMessage msg)
    {
        RoleListMessage roleListMessage = (RoleListMessage)msg;

        foreach (int roleId in roleListMessage.Roles)
        {
            ActiveGameState.RoleList.Add(ActiveGameRules.Roles[roleId]);
        }
        RaiseOnRoleList();
    }

    /// <summary>
    /// SetGamePhase raises its event before DayNumber is set to 1, so phase-change listeners still
    /// see the previous day number; the first-day-transition event sees 1.
    /// </summary>
    protected void OnServerFirstDayTransition(BaseMessage msg)
    {
        SetGamePhase(GameState.Phase.FirstDayTransition);

        ActiveGameState.DayNumber = 1;

        RaiseOnFirstDayTransition();
    }

    /// <summary>
    /// Positions and Roles are parallel arrays; Roles must be at least as long as Positions. Each
    /// call appends to FactionMembers, so a repeated message adds the same players again.
    /// </summary>
    protected void OnServerOtherMafia(BaseMessage msg)
    {
        OtherMafiaMessage otherMafiaMessage = (OtherMafiaMessage)msg;
        for (int i = 0; i < otherMafiaMessage.Positions.Length; ++i)
        {
            Player p = ActiveGameState.Players[otherMafiaMessage.Positions[i]];
            p.CurrentRole = ActiveGameRules.Roles[otherMafiaMessage.Roles[i]];
            ActiveGameState.FactionMembers.Add(p);
        }
    }

    protected void OnServerStartFirstDay(BaseMessage msg)
    {
        SetGamePhase(GameState.Phase.FirstDay);
        RaiseOnFirstDay();
    }

    /// <summary>
    /// Both this handler and the disconnect handler only clear IsConnected and raise their own
    /// event; nothing here sets it back to true.
    /// </summary>
    protected void OnServerUserLeftGame(BaseMessage msg)
    {
        UserLeftGameMessage userLeftGameMessage = (UserLeftGameMessage)msg;

        ActiveGameState.Players[userLeftGameMessage.Position].IsConnected = false;
        RaiseOnUserLeftGame(ActiveGameState.Players[userLeftGameMessage.Position]);
    }

    protected void OnServerUserDisconnected(BaseMessage msg)
    {
        UserDisconnectedMessage userDisconnectedMessage = (UserDisconnectedMessage)msg;

        ActiveGameState.Players[userDisconnectedMessage.Position].IsConnected = false;
        RaiseOnUserDisconnected(ActiveGameState.Players[userDisconnectedMessage.Position]);
    }

    protected void OnServerUserChosenName(BaseMessage msg)
    {
        UserChosenNameMessage userChosenNameMessage = (UserChosenNameMessage)msg;

        ActiveGameState.Players[userChosenNameMessage.Position].Name = userChosenNameMessage.PlayerName;

        RaiseOnUserChosenName(userChosenNameMessage.Position, userChosenNameMessage.PlayerName, userChosenNameMessage.StringTableId);
    }

    /// <summary>
    /// The death reveals the player's role: CurrentRole is overwritten from the message, that
    /// role's initial tags are applied to the player, and then Dead is set. The event receives a
    /// PlayerDeathInfo that carries the same player reference.
    /// </summary>
    protected void OnServerWhoDiedAndHow(BaseMessage msg)
    {
        WhoDiedAndHowMessage whoDiedAndHowMessage = (WhoDiedAndHowMessage)msg;

        PlayerDeathInfo playerDeathInfo = new PlayerDeathInfo();
        playerDeathInfo.Player = ActiveGameState.Players[whoDiedAndHowMessage.Position];
        playerDeathInfo.Player.CurrentRole = ActiveGameRules.Roles[whoDiedAndHowMessage.Role];
        playerDeathInfo.WasLynched = whoDiedAndHowMessage.WasLynched;
        playerDeathInfo.How = whoDiedAndHowMessage.How;

        playerDeathInfo.Player.WasLynched = whoDiedAndHowMessage.WasLynched;
        foreach (PlayerTag tag in playerDeathInfo.Player.CurrentRole.InitialPlayerTags)
        {
            playerDeathInfo.Player.Tags.Set(tag);
        }
        playerDeathInfo.Player.Tags.Set(PlayerTag.Dead);

        RaiseOnPlayerDied(playerDeathInfo);
    }

    /// <summary>
    /// When HasLastWill is false, the stored will stays unchanged and no event is raised.
    /// </summary>
    protected void OnServerTellLastWill(BaseMessage msg)
    {
        TellLastWillMessage tellLastWillMessage = (TellLastWillMessage)msg;

        if (tellLastWillMessage.HasLastWill)
        {
            ActiveGameState.Players[tellLastWillMessage.Position].LastWill = tellLastWillMessage.WillText;
            RaiseOnTellLastWill(ActiveGameState.Players[tellLastWillMessage.Position]);
        }
    }

    /// <summary>
    /// The full-moon flag lasts until OnServerStartDay unsets it.
    /// </summary>
    protected void OnServerFullMoonNight(BaseMessage msg)
    {
        ActiveGameState.Tags.Set(GameTag.FullMoon);
        RaiseOnFullMoonNight();
    }

    /// <summary>
    /// Voting tallies and Me's vote are reset. NightNumber is incremented before the phase change
    /// and the event, so both see the new night. Ability targets are cleared for the new night.
    /// RecentlyDueled, set by the duel handlers, is removed from every player, so a duel mark lasts
    /// only until the next night transition.
    /// </summary>
    protected void OnServerStartNightTransition(BaseMessage msg)
    {
        ResetVoting();
        ActiveGameState.NightNumber++;
        ActiveGameState.Me.AbilityTargets.Clear();
        RaiseOnAbilityTargetsChanged(ActiveGameState.Me.AbilityTargets);
        foreach (Player player in ActiveGameState.Players)
        {
            player.Tags.Unset(PlayerTag.RecentlyDueled);

        }
        SetGamePhase(GameState.Phase.NightTransition);

        RaiseOnNightTransition(ActiveGameState.NightNumber);
    }

    /// <summary>
    /// Guardian-angel protection and blackmail are cleared for everyone at the start of each night.
    /// Blackmail is set through StringTableMessage id 10, so it holds from that message until the
    /// next night.
    /// </summary>
    protected void OnServerStartNight(BaseMessage msg)
    {
        SetGamePhase(GameState.Phase.Night);

        foreach (Player player in ActiveGameState.Players)
        {
            player.Tags.Unset(PlayerTag.GuardianAngelProtection);
            player.Tags.Unset(PlayerTag.Blackmailed);
        }

        RaiseOnNight(ActiveGameState.NightNumber);
    }

    /// <summary>
    /// DayNumber is incremented before the phase event. If messages arrive in the order
    /// FirstDayTransition, night, day transition, day, the day transition event reports 1 and OnDay
    /// reports 2. Roleblock is lifted from Me each day. FixedTarget is dropped unless the role
    /// keeps its goal target as a fixed target.
    /// </summary>
    protected void OnServerStartDay(BaseMessage msg)
    {
        ActiveGameState.DayNumber++;
        ActiveGameState.Me.AbilityTargets.Clear();
        RaiseOnAbilityTargetsChanged(ActiveGameState.Me.AbilityTargets);

        ActiveGameState.Me.Tags.Unset(PlayerTag.RoleBlocked);
        if (!ActiveGameState.Me.CurrentRole.Tags.IsSet(RoleTag.GoalTargetIsFixedTarget))
        {
            ActiveGameState.Me.FixedTarget = null;
        }
        ActiveGameState.Tags.Unset(GameTag.FullMoon);
        SetGamePhase(GameState.Phase.Day);

        RaiseOnDay(ActiveGameState.DayNumber);
    }

    /// <summary>
    /// Dead tags are applied before the phase change, so phase listeners already see the night's
    /// deaths. DayNumber is not yet incremented here.
    /// </summary>
    protected void OnServerStartDayTransition(BaseMessage msg)
    {
        StartDayTransitionMessage startDayTransitionMessage = (StartDayTransitionMessage)msg;
        foreach (int position in startDayTransitionMessage.DeadPositions)
        {
            ActiveGameState.Players[position].Tags.Set(PlayerTag.Dead);
        }
        SetGamePhase(GameState.Phase.DayTransition);

        RaiseOnDayTransition(ActiveGameState.DayNumber);
    }

    protected void OnServerStartDiscussion(BaseMessage msg)
    {
        SetGamePhase(GameState.Phase.Discussion);
        RaiseOnDiscussion();
    }

    /// <summary>
    /// The remaining time is passed through unchanged; no timer is kept in this class.
    /// </summary>
    protected void OnServerStartVoting(BaseMessage msg)
    {
        StartVotingMessage startVotingMessage = (StartVotingMessage)msg;
        SetGamePhase(GameState.Phase.Voting);

        RaiseOnVoting(startVotingMessage.TimeRemainingSeconds);
    }

    /// <summary>
    /// Tallies from the nomination vote are cleared before the defense starts, and the accused
    /// position is stored in TrialPosition.
    /// </summary>
    protected void OnServerStartDefenseTransition(BaseMessage msg)
    {
        StartDefenseTransitionMessage startDefenseTransitionMessage = (StartDefenseTransitionMessage)msg;

        ResetVoting();

        ActiveGameState.TrialPosition = startDefenseTransitionMessage.Position;
        SetGamePhase(GameState.Phase.DefenseTransition);

        RaiseOnDefenseTransition();
    }

    /// <summary>
    /// VoteCount is added from the message, so one vote can weigh more than 1.
    /// </summary>
    protected void OnServerUserVoted(BaseMessage msg)
    {
        UserVotedMessage userVotedMessage = (UserVotedMessage)msg;

        ActiveGameState.Players[userVotedMessage.TargetPosition].VoteCount += userVotedMessage.VoteCount;
        RaiseOnUserVoted(userVotedMessage.SourcePosition, userVotedMessage.TargetPosition);
    }

    /// <summary>
    /// The weight moves between targets. Example: a weight of 3 changed from position 2 to 5 gives
    /// Players[2] -= 3 and Players[5] += 3. No lower bound is applied, so an out-of-order message
    /// can push a count below zero.
    /// </summary>
    protected void OnServerUserChangedVote(BaseMessage msg)
    {
        UserChangedVoteMessage userChangedVoteMessage = (UserChangedVoteMessage)msg;

        ActiveGameState.Players[userChangedVoteMessage.PreviousTargetPosition].VoteCount -= userChangedVoteMessage.VoteCount;
        ActiveGameState.Players[userChangedVoteMessage.TargetPosition].VoteCount += userChangedVoteMessage.VoteCount;
        RaiseOnUserChangedVote(userChangedVoteMessage.SourcePosition, userChangedVoteMessage.PreviousTargetPosition, userChangedVoteMessage.TargetPosition);
    }

    /// <summary>
    /// Subtracts the same weight that OnServerUserVoted added.
    /// </summary>
    protected void OnServerUserCanceledVote(BaseMessage msg)
    {
        UserCanceledVoteMessage userCanceledVoteMessage = (UserCanceledVoteMessage)msg;

        ActiveGameState.Players[userCanceledVoteMessage.TargetPosition].VoteCount -= userCanceledVoteMessage.VoteCount;
        RaiseOnUserCanceledVote(userCanceledVoteMessage.SourcePosition, userCanceledVoteMessage.TargetPosition);
    }

    protected void OnServerStartJudgement(BaseMessage msg)
    {
        SetGamePhase(GameState.Phase.Judgement);

        RaiseOnStartJudgement();
    }

    /// <summary>
    /// The judgement handlers keep no local tally; they only forward positions and votes to
    /// listeners.
    /// </summary>
    protected void OnServerTellJudgementVotes(BaseMessage msg)
    {
        TellJudgementVotesMessage tellJudgementVotesMessage = (TellJudgementVotesMessage)msg;
        RaiseOnTellJudgmentVotes(tellJudgementVotesMessage.Position, tellJudgementVotesMessage.Vote);
    }

    protected void OnServerJudgementVoted(BaseMessage msg)
    {
        JudgementVotedMessage judgementVotedMessage = (JudgementVotedMessage)msg;

        RaiseOnJudgementVoted(judgementVotedMessage.Position);
    }

    protected void OnServerChangedJudgementVote(BaseMessage msg)
    {
        ChangedJudgementVoteMessage changedJudgementVoteMessage = (ChangedJudgementVoteMessage)msg;

        RaiseOnChangedJudgementVote(changedJudgementVoteMessage.Position);
    }

    protected void OnServerCanceledJudgementVote(BaseMessage msg)
    {
        CanceledJudgementVoteMessage canceledJudgementVoteMessage = (CanceledJudgementVoteMessage)msg;

        RaiseOnCanceledJudgementVote(canceledJudgementVoteMessage.Position);
    }

    /// <summary>
    /// An innocent verdict does not change the phase; only a guilty one moves to LastWords.
    /// </summary>
    protected void OnServerTrialNotGuilty(BaseMessage msg)
    {
        TrialNotGuiltyMessage trialNotGuiltyMessage = (TrialNotGuiltyMessage)msg;

        RaiseOnInnocent(trialNotGuiltyMessage.InnocentVoteCount, trialNotGuiltyMessage.GuiltyVoteCount);
    }

    protected void OnServerTrialGuilty(BaseMessage msg)
    {
        TrialGuiltyMessage trialGuiltyMessage = (TrialGuiltyMessage)msg;

        SetGamePhase(GameState.Phase.LastWords);

        RaiseOnGuilty(trialGuiltyMessage.InnocentVoteCount, trialGuiltyMessage.GuiltyVoteCount);
    }

    /// <summary>
    /// Winner positions are resolved to Player objects before the departure subscription is removed
    /// and the phase becomes EndGame. Listeners of the game-over event therefore see EndGame as the
    /// current phase.
    /// </summary>
    protected void OnServerSomeoneHasWon(BaseMessage msg)
    {
        SomeoneHasWonMessage someoneHasWonMessage = (SomeoneHasWonMessage)msg;

        List<Player> winningPlayers = new List<Player>();
        foreach (int position in someoneHasWonMessage.WinningPositions)
        {
            winningPlayers.Add(ActiveGameState.Players[position]);
        }
        networkService_.UnregisterCallback(MessageType.UserLeftGame, OnServerUserLeftGame);
        SetGamePhase(GameState.Phase.EndGame);

        RaiseOnGameOver(someoneHasWonMessage.WinningFaction, winningPlayers);
    }

    /// <summary>
    /// Builds the end-game record from the message. The player list is taken as the message's own
    /// list instance.
    /// </summary>
    protected void OnServerAfterGameScreenData(BaseMessage msg)
    {
        AfterGameScreenDataMessage afterGameScreenDataMessage = (AfterGameScreenDataMessage)msg;

        ActiveEndGameData = new EndGameData()
        {
            GameModeId = afterGameScreenDataMessage.GameMode,
            ELOChange = afterGameScreenDataMessage.ELOChange,
            EndGameTimeSeconds = afterGameScreenDataMessage.EndGameTimeSeconds,
            GameResult = afterGameScreenDataMessage.GameResult,
            MeritPointsAwarded = afterGameScreenDataMessage.MeritPointsAwarded,
            WinningGroup = afterGameScreenDataMessage.WinningGroup,
            PartyMemberList = afterGameScreenDataMessage.PlayerList
        };

        // Me's entry is found by position, which requires Me to still be set. If no entry matches,
        // the result stays as sent.
        EndGamePartyMemberInfo currentUser = ActiveEndGameData.PartyMemberList.FindLast(f => f.Position == ActiveGameState.Me.Position);
        if (currentUser != null)
        {
            currentUser.UserStatus = EndGamePartyMemberStatus.Joined;

            // The draw check goes through the global service locator's GameService and its rules
            // rather than this instance's ActiveGameRules. When it matches, the server's
            // GameResult is replaced with Draw.
            if (GlobalServiceLocator.GameService.ActiveGameRules.IsDraw(ActiveEndGameData.WinningGroup, currentUser.FinalRoleId))
            {
                ActiveEndGameData.GameResult = EndGameResult.Draw;
            }
        }

        RaiseOnGameClosed();
    }

    protected void OnServerAfterGameScreenChat(BaseMessage msg)
    {
        AfterGameScreenChatMessage afterGameScreenChatMessage = (AfterGameScreenChatMessage)msg;
        RaiseOnAfterGameScreenChat(afterGameScreenChatMessage.Position, afterGameScreenChatMessage.Message);
    }

    /// <summary>
    /// Ignored until OnServerAfterGameScreenData has created ActiveEndGameData. Unknown positions
    /// are skipped, and only statuses that actually change raise the event, so a repeated status is
    /// silent.
    /// </summary>
    protected void OnServerAfterGameScreenUserInfo(BaseMessage msg)
    {
        AfterGameScreenUserInfoMessage afterGameScreenUserInfoMessage = (AfterGameScreenUserInfoMessage)msg;
        Dictionary<int, EndGamePartyMemberStatus> userStatesReceived = afterGameScreenUserInfoMessage.UserState;
        if (ActiveEndGameData != null &&
            userStatesReceived != null)
        {
            foreach (KeyValuePair<int, EndGamePartyMemberStatus> userState in userStatesReceived)
            {
                EndGamePartyMemberInfo partyMemberInfo = ActiveEndGameData.PartyMemberList.Find(p => p.Position == userState.Key);
                if (partyMemberInfo != null &&
                    partyMemberInfo.UserStatus != userState.Value)
                {
                    partyMemberInfo.UserStatus = userState.Value;
                    RaiseOnEndGamePartyMemberStatusChanged(userState.Key, userState.Value);
                }
            }
        }
    }

    /// <summary>
    /// Id 10 additionally sets Blackmailed on Me, as the code stands. Every id, including 10, is
    /// forwarded to listeners.
    /// </summary>
    protected void OnServerStringTableMessage(BaseMessage msg)
    {
        StringTableMessage stringTableMessage = (StringTableMessage)msg;

        if (stringTableMessage.StringTableId == 10)
        {
            ActiveGameState.Me.Tags.Set(PlayerTag.Blackmailed);
        }

        RaiseOnStringTableMessage(stringTableMessage.StringTableId);
    }

    protected void OnServerLookoutNightAbilityMessage(BaseMessage msg)
    {
        LookoutNightAbilityMessage lookoutNightAbilitiMessage = (LookoutNightAbilityMessage)msg;

        RaiseOnLookoutNightAbilityMessage(lookoutNightAbilitiMessage.Position);
    }

    protected void OnServerUserDied(BaseMessage msg)
    {
        RaiseOnUserDied();
    }

    protected void OnServerResurrection(BaseMessage msg)
    {
        ResurrectionMessage resurrectionMessage = (ResurrectionMessage)msg;
        RaiseOnResurrection(resurrectionMessage.Position);
    }

    protected void OnServerSpyNightInfo(BaseMessage msg)
    {
        SpyNightInfoMessage spyNightInfoMessage = (SpyNightInfoMessage)msg;

        RaiseOnSpyNightInfo(spyNightInfoMessage.SpyMessageIds);
    }

    protected void OnServerTellTownAmnesiacChangedRole(BaseMessage msg)
    {
        TellTownAmnesiacChangedRoleMessage tellTownAmnesiacChangedRoleMessage = (TellTownAmnesiacChangedRoleMessage)msg;

        RaiseOnTellTownAmnesiacChangedRole(ActiveGameRules.Roles[tellTownAmnesiacChangedRoleMessage.Role]);
    }

    protected void OnServerBroughtBackToLife(BaseMessage msg)
    {
        RaiseOnBroughtBackToLife();
    }

    /// <summary>
    /// Being jailed roleblocks Me until OnServerStartDay lifts the tag.
    /// </summary>
    protected void OnServerBeingJailed(BaseMessage msg)
    {
        ActiveGameState.Me.Tags.Set(PlayerTag.RoleBlocked);
        RaiseOnBeingJailed();
    }

    /// <summary>
    /// Having killed a town member sets a lasting tag and zeroes the remaining abilities. The
    /// jailed player becomes Me's FixedTarget, which the next day clears unless the role keeps
    /// fixed targets.
    /// </summary>
    protected void OnServerJailedTarget(BaseMessage msg)
    {
        JailedTargetMessage jailedTargetMessage = (JailedTargetMessage)msg;

        if (jailedTargetMessage.HasKilledTown)
        {
            ActiveGameState.Me.Tags.Set(PlayerTag.JailorKilledTown);
            ActiveGameState.Me.AbilitiesRemaining = 0;
        }

        ActiveGameState.Me.FixedTarget = ActiveGameState.Players[jailedTargetMessage.Position];

        RaiseOnJailedTarget(jailedTargetMessage.Position, jailedTargetMessage.HasKilledTown);

    }

    protected void OnServerExecutionerCompletedGoal(BaseMessage msg)
    {
        RaiseOnExecutionerCompletedGoal();
    }

    /// <summary>
    /// Stores the guilty voter positions on Me before raising the event, so listeners can read them
    /// from Me.
    /// </summary>
    protected void OnServerJesterCompletedGoal(BaseMessage msg)
    {
        JesterCompletedGoalMessage jesterCompletedGoalMessage = (JesterCompletedGoalMessage)msg;
        ActiveGameState.Me.NonInnocentVoters = jesterCompletedGoalMessage.GuiltyVotePositions;
        RaiseOnJesterCompletedGoal();
    }

    /// <summary>
    /// For Me, the reveal zeroes AbilitiesRemaining. For anyone else, their role is set to entry 6
    /// of the rules' role table, as the code stands.
    /// </summary>
    protected void OnServerMayorRevealed(BaseMessage msg)
    {
        MayorRevealedMessage mayorRevealedMessage = (MayorRevealedMessage)msg;

        if (mayorRevealedMessage.Position == ActiveGameState.Me.Position)
        {
            ActiveGameState.Me.AbilitiesRemaining = 0;
        }
        else
        {
            ActiveGameState.Players[mayorRevealedMessage.Position].CurrentRole = ActiveGameRules.Roles[6];
        }
        RaiseOnMayorRevealed(mayorRevealedMessage.Position);
    }

    /// <summary>
    /// Adds a flat 2 to the tally at the message's position and raises no event.
    /// </summary>
    protected void OnServerMayorRevealedAndAlreadyVoted(BaseMessage msg)
    {
        MayorRevealedAndAlreadyVotedMessage mayorRevealedAndAlreadyVotedMessage = (MayorRevealedAndAlreadyVotedMessage)msg;

        ActiveGameState.Players[mayorRevealedAndAlreadyVotedMessage.Position].VoteCount += 2;
    }

    protected void OnServerMediumTalkingToUs(BaseMessage msg)
    {
        RaiseOnMediumIsTalkingToUs();
    }

    protected void OnServerMediumCommunicating(BaseMessage msg)
    {
        RaiseOnMediumCommunicating();
    }

    protected void OnServerFactionTargeting(BaseMessage msg)
    {
        MafiaTargetingMessage mafiaTargetingMessage = (MafiaTargetingMessage)msg;
        RaiseOnFactionTargeting(mafiaTargetingMessage.TargetInfo);
    }

    protected void OnServerTellJanitorTargetsRole(BaseMessage msg)
    {
        TellJanitorTargetsRoleMessage tellJanitorTargetsRoleMessage = (TellJanitorTargetsRoleMessage)msg;
        RaiseOnTellJanitorTargetsRole(tellJanitorTargetsRoleMessage.Role);
    }

    protected void OnServerTellJanitorTargetsWill(BaseMessage msg)
    {
        TellJanitorTargetsWillMessage tellJanitorTargetsWillMessage = (TellJanitorTargetsWillMessage)msg;
        ActiveGameState.Players[tellJanitorTargetsWillMessage.Position].LastWill = tellJanitorTargetsWillMessage.Will;
        RaiseOnTellJanitorTargetsWill(tellJanitorTargetsWillMessage.Position, tellJanitorTargetsWillMessage.Will);
    }

    /// <summary>
    /// RoleConversions is keyed by the message type itself, so each promotion message maps to its
    /// target role in the rules. ConvertToRole raises the role-changed event before the
    /// promotion-specific one.
    /// </summary>
    protected void OnServerMafiosoPromoted(BaseMessage msg)
    {
        ConvertToRole(ActiveGameRules.RoleConversions[msg.MessageType]);
        RaiseOnMafiosoPromoted();
    }

    /// <summary>
    /// Uses its own message type as the key, so the role given to the other player comes from a
    /// separate RoleConversions entry than the one for Me's promotion.
    /// </summary>
    protected void OnServerMafiosoPromotedUpdateMafia(BaseMessage msg)
    {
        MafiosoPromotedTellMafiaMessage mafiosoPromotedTellMafiaMessage = (MafiosoPromotedTellMafiaMessage)msg;
        ActiveGameState.Players[mafiosoPromotedTellMafiaMessage.Position].CurrentRole = ActiveGameRules.RoleConversions[msg.MessageType];
        RaiseOnMafiosoPromotedUpdateMafia(mafiosoPromotedTellMafiaMessage.Position);
    }

    protected void OnServerMafiaPromoted(BaseMessage msg)
    {
        ConvertToRole(ActiveGameRules.RoleConversions[msg.MessageType]);
        RaiseOnMafiaPromoted();
    }

    protected void OnServerMafiaPromotedUpdateMafia(BaseMessage msg)
    {
        MafiaPromotedTellMafiaMessage mafiaPromotedTellMafiaMessage = (MafiaPromotedTellMafiaMessage)msg;
        ActiveGameState.Players[mafiaPromotedTellMafiaMessage.Position].CurrentRole = ActiveGameRules.RoleConversions[msg.MessageType];
        RaiseOnMafiaPromotedUpdateMafia(mafiaPromotedTellMafiaMessage.Position);
    }

    protected void OnServerExecutionerConverted(BaseMessage msg)
    {
        ConvertToRole(ActiveGameRules.RoleConversions[msg.MessageType]);
        RaiseOnExecutionerConverted();
    }

    /// <summary>
    /// The role id comes from the message rather than RoleConversions. Apart from the role-changed
    /// event in ConvertToRole, no event is raised.
    /// </summary>
    protected void OnServerAmnesiacChangedRole(BaseMessage msg)
    {
        AmnesiacChangedRoleMessage amnesiacChangedRoleMessage = (AmnesiacChangedRoleMessage)msg;
        ConvertToRole(ActiveGameRules.Roles[amnesiacChangedRoleMessage.RoleId]);
    }

    /// <summary>
    /// Changes another player's role, not Me's; nothing here adds that player to FactionMembers.
    /// </summary>
    protected void OnServerAmnesiacConvertedToMafiaOrWitch(BaseMessage msg)
    {
        AmnesiacConvertedToMafiaOrWitch amnesiacConvertedToMafiaOrWitch = (AmnesiacConvertedToMafiaOrWitch)msg;
        ActiveGameState.Players[amnesiacConvertedToMafiaOrWitch.Position].CurrentRole = ActiveGameRules.Roles[amnesiacConvertedToMafiaOrWitch.RoleId];
        RaiseOnAmnesiacConvertedToMafiaOrWitch(amnesiacConvertedToMafiaOrWitch.Position, amnesiacConvertedToMafiaOrWitch.RoleId);
    }

    protected void OnServerMafiaWasJailed(BaseMessage msg)
    {
        MafiaWasJailedMessage mafiaWasJailedMessage = (MafiaWasJailedMessage)msg;
        RaiseOnMafiaWasJailed(mafiaWasJailedMessage.Position);
    }

    protected void OnServerInvalidName(BaseMessage msg)
    {
        InvalidNameMessage invalidNameMessage = (InvalidNameMessage)msg;
        RaiseOnInvalidName(invalidNameMessage.Reason);
    }

    /// <summary>
    /// Reports whoever ActiveGameState.PlayerOnTrial returns. Nothing in this class sets it
    /// directly; OnServerStartDefenseTransition stores TrialPosition.
    /// </summary>
    protected void OnServerLynchUser(BaseMessage msg)
    {
        RaiseOnPlayerLynched(ActiveGameState.PlayerOnTrial);
    }

    /// <summary>
    /// The note type is reset to Default so the view does not keep showing a jailor note from an
    /// earlier message for this player.
    /// </summary>
    protected void OnServerDeathNote(BaseMessage msg)
    {
        DeathNoteMessage deathNoteMessage = (DeathNoteMessage)msg;

        ActiveGameState.Players[deathNoteMessage.Position].DeathNote = deathNoteMessage.DeathNote;
        ActiveGameState.Players[deathNoteMessage.Position].DeathNoteType = DeathNoteType.Default;

        RaiseOnDeathNote(ActiveGameState.Players[deathNoteMessage.Position]);
    }

    /// <summary>
    /// Only the death, burial and graveyard tags are removed. Role tags applied at death by
    /// OnServerWhoDiedAndHow stay on the player.
    /// </summary>
    protected void OnServerResurrectionSetAlive(BaseMessage msg)
    {
        ResurrectionSetAliveMessage resurrectionSetAliveMessage = (ResurrectionSetAliveMessage)msg;
        ActiveGameState.Players[resurrectionSetAliveMessage.Position].Tags.Unset(PlayerTag.Dead, PlayerTag.Burried, PlayerTag.Graveyard);

        RaiseOnPlayerAlive(resurrectionSetAliveMessage.Position);
    }

    protected void OnServerStartDefense(BaseMessage msg)
    {
        SetGamePhase(GameState.Phase.Defense);
        RaiseOnStartDefense();
    }

    /// <summary>
    /// Only the connection flag changes; unlike the other departure handlers, no event is raised.
    /// </summary>
    protected void OnServerUserLeftDuringSelection(BaseMessage msg)
    {
        UserLeftDuringSelectionMessage userLeftDuringSelectionMessage = (UserLeftDuringSelectionMessage)msg;
        ActiveGameState.Players[userLeftDuringSelectionMessage.Position].IsConnected = false;
    }

    protected void OnServerVigilanteKilledTown(BaseMessage msg)
    {
        ActiveGameState.Me.Tags.Set(PlayerTag.VigilanteKilledTown);
        RaiseOnVigilanteKilledTown();
    }

    protected void OnServerNotifyPrivateMessage(BaseMessage msg)
    {
        NotifyPrivateMessage notifyPrivateMessage = (NotifyPrivateMessage)msg;
        RaiseOnNotifyUsersOfPrivateMessage(notifyPrivateMessage.FromPosition, notifyPrivateMessage.ToPosition);
    }

    /// <summary>
    /// The source type chooses the event: 1 for a message sent by us, 2 for one received, and 3 for
    /// one between two other positions, which also passes Position2. Any other value is logged and
    /// dropped.
    /// </summary>
    protected void OnServerPrivateMessage(BaseMessage msg)
    {
        PrivateMessage privateMessage = (PrivateMessage)msg;

        switch (privateMessage.SourceType)
        {
        case 1:
            RaiseOnPrivateMessageSent(privateMessage.Position, privateMessage.Message);
            break;
        case 2:
            RaiseOnPrivateMessageReceived(privateMessage.Position, privateMessage.Message);
            break;
        case 3:
            RaiseOnPrivateMessageCommunicated(privateMessage.Position, privateMessage.Position2, privateMessage.Message);
            break;
        default:
            logger_.LogWarningFormat("[OnServerPrivateMessage] Unknown Source Type {0}", privateMessage.SourceType);
            break;
        }
    }

    /// <summary>
    /// Only logs the message type; no state changes and no event. The taunt result and consumed
    /// handlers below do the same.
    /// </summary>
    protected void OnServerEarnedAchievements(BaseMessage msg)
    {
        EarnedAchievementsMessage earnedAchievementsMessage = (EarnedAchievementsMessage)msg;
        logger_.LogWarningFormat("Server Message {0} Not Yet Implemented", earnedAchievementsMessage.MessageType);
    }

    protected void OnServerSpyNightAbility(BaseMessage msg)
    {
        SpyNightAbilityMessage spyNightAbilityMessage = (SpyNightAbilityMessage)msg;
        RaiseOnSpyNightAbilityMessage(spyNightAbilityMessage.Type, spyNightAbilityMessage.Position);
    }

    protected void OnServerOneDayBeforeStalemate(BaseMessage msg)
    {
        RaiseOnOneDayBeforeStalemate();
    }

    protected void OnServerFacebookShareAchievement(BaseMessage msg)
    {
        FacebookShareAchievementMessage facebookShareAchievementMessage = (FacebookShareAchievementMessage)msg;
        RaiseOnFacebookShareAchievement(facebookShareAchievementMessage.AchievementId);
    }

    protected void OnServerFacebookShareWin(BaseMessage msg)
    {
        FacebookShareWinMessage facebookShareWinMessage = (FacebookShareWinMessage)msg;
        RaiseOnFacebookShareWin(facebookShareWinMessage.WinningGroupId);
    }

    protected void OnServerIdentifyMessage(BaseMessage msg)
    {
        IdentifyMessage identifyMessage = (IdentifyMessage)msg;
        RaiseOnIdentify(identifyMessage.Message);
    }

    /// <summary>
    /// Takes the role straight from entry 30 of the role table instead of RoleConversions. No
    /// promotion event is raised beyond the role-changed one.
    /// </summary>
    protected void OnServerVampirePromoted(BaseMessage msg)
    {
        ConvertToRole(ActiveGameRules.Roles[30]);
    }

    /// <summary>
    /// Marks each listed player with role entry 30 and tags the youngest ones. Unlike SetYoungest,
    /// it does not remove the tag from players who are not listed.
    /// </summary>
    protected void OnServerOtherVampires(BaseMessage msg)
    {
        OtherVampiresMessage otherVampiresMessage = (OtherVampiresMessage)msg;

        for (int i = 0; i < otherVampiresMessage.Vampires.Count; ++i)
        {
            Player player = ActiveGameState.Players[otherVampiresMessage.Vampires[i].Position];
            player.CurrentRole = ActiveGameRules.Roles[30];

            if (otherVampiresMessage.Vampires[i].IsYoungest)
            {
                player.Tags.Set(PlayerTag.YoungestVampire);
            }
        }
    }

    /// <summary>
    /// When the new vampire is the youngest, SetYoungest moves the tag to that player and removes
    /// it from everyone else.
    /// </summary>
    protected void OnServerAddVampire(BaseMessage msg)
    {
        AddVampireMessage addVampireMessage = (AddVampireMessage)msg;
        Player player = ActiveGameState.Players[addVampireMessage.Position];
        player.CurrentRole = ActiveGameRules.Roles[30];

        if (addVampireMessage.IsYoungest)
        {
            SetYoungest(ActiveGameState.Players[addVampireMessage.Position]);
        }
    }

    /// <summary>
    /// Keeps the CanConvert tag in step with the latest message in both directions.
    /// </summary>
    protected void OnServerVampiresCanConvert(BaseMessage msg)
    {
        VampiresCanConvertMessage vampiresCanConvertMessage = (VampiresCanConvertMessage)msg;
        if (vampiresCanConvertMessage.CanConvert)
        {
            ActiveGameState.Me.Tags.Set(PlayerTag.CanConvert);
        }
        else
        {
            ActiveGameState.Me.Tags.Unset(PlayerTag.CanConvert);
        }
        RaiseOnVampiresCanConvert(vampiresCanConvertMessage.CanConvert);
    }

    /// <summary>
    /// A null youngest position goes through SetYoungest(null), which clears the tag from every
    /// player.
    /// </summary>
    protected void OnServerVampireDied(BaseMessage msg)
    {
        VampireDiedMessage vampireDiedMessage = (VampireDiedMessage)msg;
        if (vampireDiedMessage.YoungestPosition != null)
        {
            SetYoungest(ActiveGameState.Players[vampireDiedMessage.YoungestPosition.Value]);
        }
        else
        {
            SetYoungest(null);
        }
    }

    protected void OnServerVampireHunterPromoted(BaseMessage msg)
    {
        ConvertToRole(ActiveGameRules.RoleConversions[msg.MessageType]);
        RaiseOnVampireHunterPromoted();
    }

    protected void OnServerVampireVisited(BaseMessage msg)
    {
        VampireVisitedMessage vampireVisitedMessage = (VampireVisitedMessage)msg;
        RaiseOnVampireVisited(vampireVisitedMessage.Position);
    }

    protected void OnServerTauntResult(BaseMessage msg)
    {
        TauntResultMessage tauntResultMessage = (TauntResultMessage)msg;
        logger_.LogWarningFormat("Server Message {0} Not Yet Implemented", tauntResultMessage.MessageType);
    }

    /// <summary>
    /// Logs like the other taunt handlers but still raises the activation event.
    /// </summary>
    protected void OnServerTauntActivated(BaseMessage msg)
    {
        TauntActivatedMessage tauntActivatedMessage = (TauntActivatedMessage)msg;
        logger_.LogWarningFormat("Server Message {0} Not Yet Implemented", tauntActivatedMessage.MessageType);
        RaiseOnTauntActivated(tauntActivatedMessage.TauntId, tauntActivatedMessage.Position);
    }

    protected void OnServerTauntConsumed(BaseMessage msg)
    {
        TauntConsumedMessage tauntConsumedMessage = (TauntConsumedMessage)msg;
        logger_.LogWarningFormat("Server Message {0} Not Yet Implemented", tauntConsumedMessage.MessageType);
    }

    protected void OnServerTrackerNightAbility(BaseMessage msg)
    {
        TrackerNightAbilityMessage trackerNightAbilityMessage = (TrackerNightAbilityMessage)msg;
        RaiseOnTrackerNightAbility(trackerNightAbilityMessage.Position);
    }

    protected void OnServerAmbusherNightAbility(BaseMessage msg)
    {
        AmbusherNightAbilityMessage ambusherNightAbilityMessage = (AmbusherNightAbilityMessage)msg;
        RaiseOnAmbusherNightAbility(ambusherNightAbilityMessage.Position);
    }

    /// <summary>
    /// The tag is removed again at the start of the next night by OnServerStartNight.
    /// </summary>
    protected void OnServerGuardianAngelProtection(BaseMessage msg)
    {
        GuardianAngelProtectionMessage guardianAngelProtectionMessage = (GuardianAngelProtectionMessage)msg;
        ActiveGameState.Players[guardianAngelProtectionMessage.Position].Tags.Set(PlayerTag.GuardianAngelProtection);
        RaiseOnGuardianAngelProtection(guardianAngelProtectionMessage.Position);
    }

    /// <summary>
    /// Roleblock applies only if Me's role is not roleblock-immune. RecentlyDueled is set either
    /// way and lasts until the next night transition.
    /// </summary>
    protected void OnServerPirateDuel(BaseMessage msg)
    {
        if (!ActiveGameState.Me.CurrentRole.Tags.IsSet(RoleTag.RoleblockImmune))
        {
            ActiveGameState.Me.Tags.Set(PlayerTag.RoleBlocked);
        }

        ActiveGameState.Me.Tags.Set(PlayerTag.RecentlyDueled);
        RaiseOnPirateDuel();
    }

    protected void OnServerDuelTarget(BaseMessage msg)
    {
        DuelTargetMessage duelTargetMessage = (DuelTargetMessage)msg;
        ActiveGameState.Players[duelTargetMessage.Position].Tags.Set(PlayerTag.RecentlyDueled);
        RaiseOnDuelTarget(duelTargetMessage.Position);
    }

    /// <summary>
    /// Stores the three cooldowns on Me without raising an event, so views must read them from Me.
    /// </summary>
    protected void OnServerPotionMasterPotions(BaseMessage msg)
    {
        PotionMasterPotionsMessage potionMasterPotionsMessage = (PotionMasterPotionsMessage)msg;
        ActiveGameState.Me.HealPotionCooldown = potionMasterPotionsMessage.NightsUntilHealAvailable;
        ActiveGameState.Me.AttackPotionCooldown = potionMasterPotionsMessage.NightsUntilAttackAvailable;
        ActiveGameState.Me.InvestigatePotionCooldown = potionMasterPotionsMessage.NightsUntilInvestigateAvailable;
    }

    protected void OnServerHasNecronomicon(BaseMessage msg)
    {
        HasNecronomiconMessage hasNecronomiconMessage = (HasNecronomiconMessage)msg;
        RaiseOnHasNecronomicon(hasNecronomiconMessage.HasNecronomicon, hasNecronomiconMessage.NightsUntilNecronomicon);
    }

    /// <summary>
    /// Same parallel-array handling as OnServerOtherMafia, appending to the same FactionMembers
    /// list.
    /// </summary>
    protected void OnServerOtherWitches(BaseMessage msg)
    {
        OtherWitchesMessage otherWitchesMessage = (OtherWitchesMessage)msg;
        for (int i = 0; i < otherWitchesMessage.Positions.Length; ++i)
        {
            Player p = ActiveGameState.Players[otherWitchesMessage.Positions[i]];
            p.CurrentRole = ActiveGameRules.Roles[otherWitchesMessage.Roles[i]];
            ActiveGameState.FactionMembers.Add(p);
        }
    }

    protected void OnServerPsychicNightAbility(BaseMessage msg)
    {
        PsychicNightAbilityMessage psychicNightAbilityMessage = (PsychicNightAbilityMessage)msg;
        RaiseOnPsychicNightAbility(psychicNightAbilityMessage.Positions);
    }

    protected void OnServerTrapperNightAbility(BaseMessage msg)
    {
        TrapperNightAbilityMessage TrapperNightAbilityMessage = (TrapperNightAbilityMessage)msg;
        RaiseOnTrapperNightAbility(TrapperNightAbilityMessage.RoleId);
    }

    /// <summary>
    /// Ready and Set are kept mutually exclusive, and Building clears both. Any other status value
    /// leaves the tags as they are but is still forwarded.
    /// </summary>
    protected void OnServerTrapperTrapReady(BaseMessage msg)
    {
        TrapperTrapReadyMessage trapperTrapReadyMessage = (TrapperTrapReadyMessage)msg;
        switch (trapperTrapReadyMessage.Status)
        {
        case TrapStatus.Ready:
            ActiveGameState.Me.Tags.Set(PlayerTag.TrapReady);
            ActiveGameState.Me.Tags.Unset(PlayerTag.TrapSet);
            break;
        case TrapStatus.Set:
            ActiveGameState.Me.Tags.Set(PlayerTag.TrapSet);
            ActiveGameState.Me.Tags.Unset(PlayerTag.TrapReady);
            break;
        case TrapStatus.Building:
            ActiveGameState.Me.Tags.Unset(PlayerTag.TrapSet);
            ActiveGameState.Me.Tags.Unset(PlayerTag.TrapReady);
            break;
        }
        RaiseOnTrapperTrapReady(trapperTrapReadyMessage.Status);
    }

    protected void OnServerPestilenceConversion(BaseMessage msg)
    {
        ConvertToRole(ActiveGameRules.RoleConversions[msg.MessageType]);
        RaiseOnPestilenceConversion();
    }

    /// <summary>
    /// Each check tests one exact kill count. 1 drops the full-moon attack restriction, 2 raises
    /// defense to Basic, 4 upgrades the attack, and 3 changes nothing. A message skipping from 1
    /// straight to 4 applies only the attack change, not the defense.
    /// </summary>
    protected void OnServerJuggernautKills(BaseMessage msg)
    {
        JuggernautKillsMessage juggernautKillsMessage = (JuggernautKillsMessage)msg;

        if (juggernautKillsMessage.Kills == 1)
        {
            ActiveGameState.Me.Tags.Unset(PlayerTag.FullmoonAttack);
        }

        if (juggernautKillsMessage.Kills == 2)
        {
            ActiveGameState.Me.DefenseType = DefenseType.Basic;
        }

        if (juggernautKillsMessage.Kills == 4)
        {
            // The enum member keeps the spelling Unstoppabled.
            ActiveGameState.Me.AttackType = AttackType.Unstoppabled;
        }

        RaiseOnJuggernautKills(juggernautKillsMessage.Kills);
    }

    /// <summary>
    /// On first possession only the gainer is tagged. Otherwise the tag moves from LostPosition to
    /// GainedPosition, and a different event reports both positions.
    /// </summary>
    protected void OnServerCovenGotNecronomicon(BaseMessage msg)
    {
        CovenGotNecronomiconMessage covenGotNecronomiconMessage = (CovenGotNecronomiconMessage)msg;

        if (covenGotNecronomiconMessage.IsFirstPossession)
        {
            ActiveGameState.Players[covenGotNecronomiconMessage.GainedPosition].Tags.Set(PlayerTag.Necronomicon);
            RaiseOnCovenGotNecronomicon(covenGotNecronomiconMessage.GainedPosition);
        }
        else
        {
            ActiveGameState.Players[covenGotNecronomiconMessage.GainedPosition].Tags.Set(PlayerTag.Necronomicon);
            ActiveGameState.Players[covenGotNecronomiconMessage.LostPosition].Tags.Unset(PlayerTag.Necronomicon);
            RaiseOnNecronomiconChangedHands(covenGotNecronomiconMessage.LostPosition, covenGotNecronomiconMessage.GainedPosition);
        }
    }

    protected void OnServerGuardianAngelPromoted(BaseMessage msg)
    {
        ConvertToRole(ActiveGameRules.RoleConversions[msg.MessageType]);
        RaiseOnGuardianAngelPromoted();
    }

    protected void OnServerVIPPlayer(BaseMessage msg)
    {
        VIPPlayerMessage vipPlayerMessage = (VIPPlayerMessage)msg;
        ActiveGameState.Players[vipPlayerMessage.Position].Tags.Set(PlayerTag.VIP);
        RaiseOnVIPTarget(vipPlayerMessage.Position);
    }

    protected void OnServerPirateDuelOutcome(BaseMessage msg)
    {
        PirateDuelOutcomeMessage pirateDuelOutcomeMessage = (PirateDuelOutcomeMessage)msg;
        RaiseOnPirateDuelOutcome(pirateDuelOutcomeMessage.Attack, pirateDuelOutcomeMessage.Defense);
    }

    /// <summary>
    /// Infection and rot are stored as tags only; neither handler raises an event.
    /// </summary>
    protected void OnServerGhoulRotted(BaseMessage msg)
    {
        GhoulRottedMessage ghoulRottedMessage = (GhoulRottedMessage)msg;
        ActiveGameState.Players[ghoulRottedMessage.Position].Tags.Set(PlayerTag.Rotten);
    }

    protected void OnServerLoverTarget(BaseMessage msg)
    {
        LoverTargetMessage loverTargetMessage = (LoverTargetMessage)msg;
        ActiveGameState.Players[loverTargetMessage.Position].Tags.Set(PlayerTag.Lover);
        RaiseOnLoverTarget(loverTargetMessage.Position);
    }

    protected void OnServerPlaugeSpread(BaseMessage msg)
    {
        PlaugeSpreadMessage plaugeSpreadMessage = (PlaugeSpreadMessage)msg;
        ActiveGameState.Players[plaugeSpreadMessage.Position].Tags.Set(PlayerTag.Infected);
    }

    protected void OnServerRivalTarget(BaseMessage msg)
    {
        RivalTargetMessage rivalTargetMessage = (RivalTargetMessage)msg;
        RaiseOnRivalTarget(rivalTargetMessage.Position);
    }

    /// <summary>
    /// The jailor's choice is stored as its ToString() text with type Jailor and goes through the
    /// same death-note event as ordinary notes.
    /// </summary>
    protected void OnServerJailorDeathNote(BaseMessage msg)
    {
        JailorDeathNoteMessage jailorDeathNoteMessage = (JailorDeathNoteMessage)msg;

        ActiveGameState.Players[jailorDeathNoteMessage.Position].DeathNote = jailorDeathNoteMessage.Choice.ToString();
        ActiveGameState.Players[jailorDeathNoteMessage.Position].DeathNoteType = DeathNoteType.Jailor;

        RaiseOnDeathNote(ActiveGameState.Players[jailorDeathNoteMessage.Position]);
    }

    protected void OnServerScrollConsumed(BaseMessage msg)
    {
        ScrollConsumedMessage scrollConsumedMessage = (ScrollConsumedMessage)msg;
        RaiseOnScrollConsumed(scrollConsumedMessage.ScrollId);
    }

    #endregion // Server Callbacks

    #region Local Helpers

    /// <summary>
    /// Keeps a single holder of the YoungestVampire tag: only the given player keeps it, and every
    /// other player loses it. Passing null clears it from all players, since no player compares ==
    /// to null.
    /// </summary>
    private void SetYoungest(Player youngest)
    {
        foreach (Player player in ActiveGameState.Players)
        {
            if (player == youngest)
            {
                player.Tags.Set(PlayerTag.YoungestVampire);
            }
            else
            {
                player.Tags.Unset(PlayerTag.YoungestVampire);
            }
        }
    }

    /// <summary>
    /// Me.CurrentRole must be set, because the old role's initial tags are read before it is
    /// replaced. The goal-target tag and reference are cleared, role-specific progress tags are
    /// removed, and then the old role's initial tags go. The new role's initial tags are not
    /// applied here. The role-changed event fires after the assignment, so listeners see the new
    /// role.
    /// </summary>
    private void ConvertToRole(Role role)
    {
        if (ActiveGameState.Me.GoalTarget != null)
        {
            ActiveGameState.Me.GoalTarget.Tags.Unset(PlayerTag.GoalTarget);
            ActiveGameState.Me.GoalTarget = null;
        }

        ActiveGameState.Me.Tags.Unset(PlayerTag.VigilanteKilledTown, PlayerTag.JailorKilledTown,
            PlayerTag.Revealed, PlayerTag.TrapSet, PlayerTag.TrapReady);

        foreach (PlayerTag tag in ActiveGameState.Me.CurrentRole.InitialPlayerTags)
        {
            ActiveGameState.Me.Tags.Unset(tag);
        }

        ActiveGameState.Me.CurrentRole = role;
        RaiseOnRoleChanged(ActiveGameState.Me);
    }

    /// <summary>
    /// Zeroes every tally and clears Me's recorded vote; Me must already be set.
    /// </summary>
    private void ResetVoting()
    {
        foreach (Player player in ActiveGameState.Players)
        {
            player.VoteCount = 0;
        }
        ActiveGameState.Me.VoteTarget = null;
    }

    #endregion // Local Helpers
}
