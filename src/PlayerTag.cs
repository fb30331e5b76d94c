/// <summary>
/// Markers a player can carry in a game, such as dead, role-blocked, revealed or blackmailed,
/// numbered 0 to 23 with no gaps.
/// </summary>
public enum PlayerTag
{
	Disconnected = 0,
	Dead = 1,
	Burried = 2,
	Graveyard = 3,
	RoleBlocked = 4,
	Revealed = 5,
	Stoned = 6,
	Cleaned = 7,
	Necronomicon = 8,
	Rotten = 9,
	GoalTarget = 10,
	FullmoonAttack = 11,
	RecentlyDueled = 12,
	JailorKilledTown = 13,
	VigilanteKilledTown = 14,
	CanConvert = 15,
	GuardianAngelProtection = 16,
	TrapReady = 17,
	TrapSet = 18,
	YoungestVampire = 19,
	Lover = 20,
	VIP = 21,
	Infected = 22,
	Blackmailed = 23,
}
