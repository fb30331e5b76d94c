/// <summary>
/// Kinds of targeted event: vote and ability with their cancels, taunt, last will, death note,
/// whisper and report.
/// </summary>
public enum TargetEventType
{
	Vote = 0,
	CancelVote = 1,
	Ability = 2,
	CancelAbility = 3,
	Taunt = 4,
	LastWill = 5,
	DeathNote = 6,
	Whisper = 7,
	Report = 8,
}
