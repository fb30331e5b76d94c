/// <summary>
/// String keys for each timed stage of a game. They run from lobby start, role info and name
/// picking through the first day and night, then the start of day and its notices of deaths, role
/// reveals, resurrections, last wills and death notes. Discussion, voting, defense, judgement and
/// its notice, last words, innocent or execute, and game over follow. Each value is the constant's
/// name written in lowercase snake case.
/// </summary>
public static class Timing
{
	public const string LobbyStart = "lobby_start";
	public const string RoleInfo = "role_info";
	public const string PickNames = "pick_names";
	public const string FirstDayTransition = "first_day_transition";
	public const string FirstDay = "first_day";
	public const string NightTransition = "night_transition";
	public const string Night = "night";
	public const string StartDay = "start_day";
	public const string StartDayTransition = "start_day_transition";
	public const string NoticeWhoDied = "notice_who_died";
	public const string NoticeRoleReveal = "notice_role_reveal";
	public const string NoticeResurrection = "notice_resurrection";
	public const string NoticeLastWill = "notice_last_will";
	public const string NoticeDeathNote = "notice_death_note";
	public const string Discussion = "discussion";
	public const string Voting = "voting";
	public const string DefenseTransition = "defense_transition";
	public const string Defense = "defense";
	public const string Judgement = "judgement";
	public const string NoticeJudgement = "notice_judgement";
	public const string LastWords = "last_words";
	public const string Innocent = "innocent";
	public const string Execute = "execute";
	public const string GameOver = "game_over";
}
