using System.Collections.Generic;

public class GameState {

    public enum Phase {
        PickNames,
        RoleInfo,

        FirstDayTransition,
        FirstDay,

        //Night
        NightTransition,
        Night,

        //Day
        Day,
        DayTransition,

        //Day discussion
        Discussion,

        //Voting 
        Voting,

        //Trial
        DefenseTransition,
        Defense,
        Judgement,

        Innocent,

        //Death
        LastWords,

        //End game
        EndGame
    }


    public GameMode GameMode;
    public Phase CurrentPhase;

    public Player Me;
    public int NightNumber;
    public int DayNumber;
    public List<Player> FactionMembers = new List<Player>();
    public List<Player> Players = new List<Player>();
    public List<Role> RoleList = new List<Role>();


    public int TrialPosition = -1;
    public Player PlayerOnTrial
    {
        get { return Players[TrialPosition]; }
    }

    /////////////////////////////////////////////////////////////////////////
    // Tags

    public TagSet<GameTag> Tags = new TagSet<GameTag>();


    /////////////////////////////////////////////////////////////////////////
    // Phase helpers

    public int cachedAbilitiesRemaining = -1;


    /***
     * Whether the current phase is one in which day abilities can be used.
     */
    public bool InDayAbilityPhase() {
        return
            CurrentPhase == GameState.Phase.FirstDay ||
            CurrentPhase == GameState.Phase.Day ||
            CurrentPhase == GameState.Phase.Discussion ||
            CurrentPhase == GameState.Phase.Voting ||
            CurrentPhase == GameState.Phase.DefenseTransition ||
            CurrentPhase == GameState.Phase.Defense ||
            CurrentPhase == GameState.Phase.Judgement ||
            CurrentPhase == GameState.Phase.Innocent ||
            CurrentPhase == GameState.Phase.LastWords;
    }

    /***
     * Whether the current phase is one in which night abilities can be used.
     */
    public bool InNightAbilityPhase() {
        return CurrentPhase == GameState.Phase.Night;
    }

    /***
     * Whether this is the appropriate phase for roles to taunt the player
     * about their results
     */
    public bool IsInTauntableDayPhase() {
        return CurrentPhase == GameState.Phase.Discussion;
    }

    /***
     * Whether this is the appropriate phase for roles to taunt the player
     * about their results during the night.
     */
    public bool IsInTauntableNightPhase() {
        return CurrentPhase == GameState.Phase.Night;
    }

    /***
     * Whether this is the appropriate phase for roles to taunt the player
     * about their results.
     */
    public bool IsInTauntablePhase() {
        return IsInTauntableDayPhase() || IsInTauntableNightPhase();
    }


    /////////////////////////////////////////////////////////////////////////
    // Forgers
    public string ForgedWill = string.Empty;

}
