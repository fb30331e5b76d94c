/// <summary>
/// Factions a role can belong to, numbered from Town at 1.
/// </summary>
public enum Factions
{
	Town = 1,
	Mafia = 2,
	Coven = 3,
	Vampire = 4,
}
