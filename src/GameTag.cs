/// <summary>
/// Tags a game can carry; FullMoon is the only one.
/// </summary>
public enum GameTag
{
	FullMoon = 0,
}
