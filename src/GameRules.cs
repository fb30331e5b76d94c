/*
 * Everything the game rules data defines, as GameRulesService loads it: roles, role lists,
 * catalogs, timing profiles, game modes and types, rating tiers, winning groups, factions, killers,
 * role conversions (keyed by the server message type number) and rule sets.
 */
using System.Collections.Generic;

public class GameRules
{
	public class Faction
	{
		public const int UNDECIDED = 0;
		public const int TOWN = 1;

		public int Id;
		public string Name;
		public string Icon;
	}

	public Dictionary<int, Role> Roles = new Dictionary<int, Role>();
	public Dictionary<string, List<Role>> RoleLists = new Dictionary<string, List<Role>>();
	public Dictionary<string, Catalog> Catalogs = new Dictionary<string, Catalog>();
	public Dictionary<string, Dictionary<string, int>> TimingProfiles = new Dictionary<string, Dictionary<string, int>>();
	public Dictionary<int, GameMode> GameModes = new Dictionary<int, GameMode>();
	public List<GameType> GameTypes = new List<GameType>();
	public Dictionary<int, RatingTier> RatingTiers = new Dictionary<int, RatingTier>();
	public List<WinningGroup> WinningGroups = new List<WinningGroup>();
	public Dictionary<int, Faction> Factions = new Dictionary<int, Faction>();
	public Dictionary<int, Killer> Killers = new Dictionary<int, Killer>();
	public Dictionary<int, Role> RoleConversions = new Dictionary<int, Role>();
	public Dictionary<string, Rules.RuleSet> RuleSets = new Dictionary<string, Rules.RuleSet>();

	// A game ends in a draw when the group that won is a draw group.
	public bool IsDraw(int winningGroup, int roleId)
	{
		WinningGroup group = WinningGroups.Find(g => g.Id == winningGroup);
		return group != null && group.IsDraw;
	}
}
