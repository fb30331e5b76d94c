/// <summary>
/// When a taunt applies: by day, by night, or while dead.
/// </summary>
public enum TauntPhase
{
	Day = 0,
	Night = 1,
	Dead = 2
}
