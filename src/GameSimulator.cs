/*
 * Plays a scripted game in a scene without a server. After services start, it builds fifteen
 * players and feeds role lots and phases to DebugGameService through role info, the first day, one
 * night with two deaths, and the next day's discussion. Each phase helper starts a phase and then
 * waits, usually for the game mode's timing profile entry. Kill queues deaths, and DayTransition
 * announces them and then empties the queue. ActiveGameState is shared with the service, so the
 * player edits made here are what event handlers read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameSimulator : MonoBehaviour
{
    /// <summary>
    /// Cast from the global locator in Start, so the locator must supply the debug game service, or
    /// the cast throws InvalidCastException.
    /// </summary>
    private DebugGameService GameService;
    private GameState ActiveGameState;
    private GameRules GameRules;
    private List<PlayerDeathInfo> DeadPlayers = new List<PlayerDeathInfo>();
    public ChatController chatController;

    private IEnumerator Start()
    {
        // Everything below reads global services, so it waits until they are initialized.
        yield return new WaitForServiceInitialization();

        GameService             = (DebugGameService)GlobalServiceLocator.GameService;
        GameRules               = GlobalServiceLocator.GameRulesService.GetGameRules();

        Debug.LogFormat("Safe Area: {0}", Screen.safeArea);

        // Must run before any player is added, because it binds ActiveGameState to the service's
        // state.
        InitGame(10);

        List<RoleLotInfo> roleLotInfo = new List<RoleLotInfo>();
        ActiveGameState.RoleList = GameRules.GameModes[10].RoleList;

        int myRoleId = 1;
        // Fourteen generated players take positions 0 to 13 and the local player takes 14, so list
        // index equals position. Each generated player gets a lot for its own index, except index
        // 1 (myRoleId), which gets 28; the local player's lot, added afterwards, is then the only
        // one with 1.
        for (int i = 0; i < 14; ++i)
        {
            Player player = new Player(i);
            player.Name = "Player Number #" + i;
            player.CharacterId = 40;
            player.PetId = 15+i;
            player.DeathAnimation = DeathAnimation.BlastOff;
            ActiveGameState.Players.Add(player);

            roleLotInfo.Add(new RoleLotInfo(myRoleId == i ? 28 : i, 150, 10));
        }

        Player me = new Player(14);
        me.Name = "Me";
        me.CharacterId = 19;
        me.PetId = 15;
        me.DeathAnimation = DeathAnimation.Lightning;
        me.CurrentRole = GameRules.Roles[myRoleId];
        ActiveGameState.Players.Add(me);

        me.AbilitiesRemaining = -1;

        roleLotInfo.Add(new RoleLotInfo(myRoleId, 150, 10));
        me.Tags.Set(PlayerTag.Necronomicon);
        ActiveGameState.Me = me;

        GlobalServiceLocator.UserService.Selections.scrolls = new int[] { 1, 2, 3 };
        GlobalServiceLocator.UserService.Selections.background = 3;

        ActiveGameState.Players[0].CharacterId = 77;
        ActiveGameState.Players[1].CharacterId = 26;
        ActiveGameState.Players[4].CharacterId = 66;
        ActiveGameState.Players[14].CharacterId = 55;

        ActiveGameState.Players[3].LastWill = "I'm dead. RIP";
        ActiveGameState.Players[3].DeathNote = "Yup, you dead!";
        ActiveGameState.Players[3].CurrentRole = GameRules.Roles[4];

        // The selections and this flag are set first, so handlers of the customizations event
        // raised by Start can see them.
        GameService.SetCustomizationsReceived(true);
        GameService.Start();
        
        yield return new WaitForSeconds(3);

        RoleLotsInfo(roleLotInfo);
        yield return RoleInfo();
        RoleList();
        yield return FirstDayTransition();
        yield return FirstDay();

        yield return NightTransition();
        yield return Night(5);

        // Player 3 keeps the role set above because Kill only fills a missing role. Both deaths
        // stay queued until DayTransition.
        Kill(3, new int[] { 1 });
        Kill(14, new int[] { 2, 3 });
        // Kill stored a reference to this same Player, so this role and the Cleaned tag are what
        // the death announcement shows.
        ActiveGameState.Players[3].CurrentRole = GameRules.Roles[200];
        ActiveGameState.Players[3].Tags.Set(PlayerTag.Cleaned);

        yield return DayTransition();
        yield return Day();

        yield return Discussion();
    }

    private void InitGame(int mode)
    {
        GameService.SetGameRules(GlobalServiceLocator.GameRulesService.GetGameRules());
        GameService.SetGameMode(GlobalServiceLocator.GameRulesService.GetGameRules().GameModes[mode]);
        ActiveGameState = GameService.ActiveGameState;
    }

    /// <summary>
    /// Marks the player dead and queues a non-lynch death. The how array is copied into a new list,
    /// so later edits to the array do not affect it. A player without a role gets the role-list
    /// entry at its position.
    /// </summary>
    private void Kill(int position, int[] how)
    {
        PlayerDeathInfo info    = new PlayerDeathInfo();
        info.Player             = ActiveGameState.Players[position];

        if (info.Player.CurrentRole == null)
            info.Player.CurrentRole = ActiveGameState.GameMode.RoleList[ActiveGameState.Players[position].Position];

        info.WasLynched         = false;
        info.How                = new List<int>(how);

        ActiveGameState.Players[position].Tags.Set(PlayerTag.Dead);
        DeadPlayers.Add(info);
    }

    private void RoleLotsInfo(List<RoleLotInfo> roleLotInfo)
    {
        GameService.RoleLotInfo(roleLotInfo);
    }

    /// <summary>
    /// A negative duration, the default, means waiting for the timing profile's role_info value;
    /// zero or more is used as given. The other helpers that take a duration follow the same rule.
    /// </summary>
    private IEnumerator RoleInfo(float duration = -1f)
    {
        GameService.StartPhase(GameState.Phase.RoleInfo);

        yield return new WaitForSeconds(duration < 0 ? ActiveGameState.GameMode.TimingProfile["role_info"] : duration);
    }

    private void RoleList()
    {
        GameService.RoleList();
    }

    private IEnumerator FirstDay(float duration = -1f)
    {
        GameService.StartPhase(GameState.Phase.FirstDay);

        yield return new WaitForSeconds(duration < 0 ? ActiveGameState.GameMode.TimingProfile["first_day"] : duration);
    }

    private IEnumerator FirstDayTransition()
    {
        GameService.StartPhase(GameState.Phase.FirstDayTransition);

        yield return new WaitForSeconds((float)ActiveGameState.GameMode.TimingProfile["first_day_transition"]);
    }

    private IEnumerator NightTransition()
    {
        GameService.StartPhase(GameState.Phase.NightTransition);

        yield return new WaitForSeconds((float)ActiveGameState.GameMode.TimingProfile["night_transition"]);
    }

    private IEnumerator Night(float duration = -1f)
    {
        GameService.StartPhase(GameState.Phase.Night);

        yield return new WaitForSeconds(duration < 0 ? ActiveGameState.GameMode.TimingProfile["night"] : duration);
    }

    private IEnumerator Day()
    {
        // Targets are cleared before the phase starts, so Day handlers find none left from the
        // night. The wait is a fixed second rather than a timing entry.
        ActiveGameState.Me.AbilityTargets.Clear();
        GameService.StartPhase(GameState.Phase.Day);

        yield return new WaitForSeconds(1f);
    }

    private IEnumerator DayTransition()
    {
        GameService.StartPhase(GameState.Phase.DayTransition);

        yield return new WaitForSeconds((float)ActiveGameState.GameMode.TimingProfile["start_day_transition"]);

        // Each death waits 14 seconds, plus 6 with a last will and 8 with a death note. Player 3,
        // who has both, holds the sequence for 28 seconds; the local player, with neither, holds
        // it for 14.
        foreach (PlayerDeathInfo deathInfo in DeadPlayers)
        {
            float waitTime = 14f;

            GameService.WhoDiedAndHow(deathInfo);

            if (!string.IsNullOrEmpty(deathInfo.Player.LastWill))
            {
                waitTime += 6f; // extra time
                GameService.TellLastWill(deathInfo);
            }

            if (!string.IsNullOrEmpty(deathInfo.Player.DeathNote))
            {
                waitTime += 8; // extra time
                GameService.TellDeathNote(deathInfo);
            }

            yield return new WaitForSeconds(waitTime);
        }
        // Cleared only after the loop, because removing entries during foreach would throw.
        DeadPlayers.Clear();
    }

    private IEnumerator Discussion(float duration = -1f)
    {
        GameService.StartPhase(GameState.Phase.Discussion);

        yield return new WaitForSeconds(duration < 0 ? ActiveGameState.GameMode.TimingProfile["discussion"] : duration);
    }

    private IEnumerator Voting(float duration = -1f)
    {
        GameService.StartPhase(GameState.Phase.Voting);

        yield return new WaitForSeconds(duration < 0 ? ActiveGameState.GameMode.TimingProfile["voting"] : duration);
    }

    private IEnumerator DefenseTransition()
    {
        GameService.StartPhase(GameState.Phase.DefenseTransition);

        yield return new WaitForSeconds((float)ActiveGameState.GameMode.TimingProfile["defense_transition"]);
    }

    private IEnumerator Defense(float duration = -1f)
    {
        GameService.StartPhase(GameState.Phase.Defense);

        yield return new WaitForSeconds(duration < 0 ? ActiveGameState.GameMode.TimingProfile["defense"] : duration);
    }

    private IEnumerator LastWords(float duration = -1f)
    {
        GameService.StartPhase(GameState.Phase.LastWords);

        yield return new WaitForSeconds(duration < 0 ? ActiveGameState.GameMode.TimingProfile["last_words"] : duration);
    }

    private IEnumerator Judgement(float duration = -1f)
    {
        GameService.StartPhase(GameState.Phase.Judgement);

        yield return new WaitForSeconds(duration < 0 ? ActiveGameState.GameMode.TimingProfile["judgement"] : duration);
    }

    private IEnumerator Innocent(float duration = -1f)
    {
        GameService.StartPhase(GameState.Phase.Innocent);

        yield return new WaitForSeconds(duration < 0 ? ActiveGameState.GameMode.TimingProfile["innocent"] : duration);
    }

    /// <summary>
    /// The change to LastWords happens inside the service's Guilty, so no StartPhase call is needed
    /// here.
    /// </summary>
    private IEnumerator Guilty(float duration = -1f)
    {
        GameService.Guilty();

        yield return new WaitForSeconds(duration < 0 ? ActiveGameState.GameMode.TimingProfile["notice_judgement"] : duration);
    }

    /// <summary>
    /// The lynch is raised first. After 3 seconds the death is reported with WasLynched set, which
    /// clears the trial position. The last-will wait applies only when the player has a will.
    /// </summary>
    private IEnumerator LynchPlayer(Player player)
    {
        GameService.LynchUser();

        yield return new WaitForSeconds(3f);

        PlayerDeathInfo deathInfo   = new PlayerDeathInfo();
        deathInfo.WasLynched        = true;
        deathInfo.Player            = player;

        GameService.WhoDiedAndHow(deathInfo);

        yield return new WaitForSeconds((float)ActiveGameState.GameMode.TimingProfile["execute"]);

        if (!string.IsNullOrEmpty(deathInfo.Player.LastWill))
            yield return new WaitForSeconds((float)ActiveGameState.GameMode.TimingProfile["notice_last_will"]);

        yield return new WaitForSeconds((float)ActiveGameState.GameMode.TimingProfile["notice_role_reveal"]);
    }

    private void Judge(int position, int vote)
    {
        GameService.Vote(position, vote);
    }
}
