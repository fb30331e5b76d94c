/// <summary>
/// Movement and execution steps a character actor can perform.
/// </summary>
public enum ActorAction
{
	WalkFromHouse = 0,
	WalkToHouse = 1,
	WalkToCenter = 2,
	// Backwards flow
	WalkFromCenter = 3,
	Execute = 4,
	ExecuteIdle = 5,
	ShowCorpse = 6,
}
