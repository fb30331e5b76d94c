/*
 * One game mode of the game rules: its names, who may play it (brand permission, lobby type,
 * player counts), its timings, role list or catalog, the rule sets a custom role list must pass,
 * and its flags.
 */
using System.Collections.Generic;

public class GameMode
{
	public int Id;
	public string Name;
	public string Label;
	public string Summary;
	public PermissionLevel PermissionLevel;
	public LobbyType LobbyType;
	public int MinimumPlayers;
	public int MaximumPlayers;
	public int DefaultForBrand;
	public Dictionary<string, int> TimingProfile;
	public bool IsRapid;
	public List<Rules.RuleSet> RoleListRuleSets;
	public Catalog Catalog;
	public List<Role> RoleList;
	public List<string> Flags;
	public int TrialCount;
}
