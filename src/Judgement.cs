/// <summary>
/// A verdict a player can cast: abstain, guilty or innocent.
/// </summary>
public enum Judgement
{
	Abstain = 0,
	Guilty = 1,
	Innocent = 2,
}
