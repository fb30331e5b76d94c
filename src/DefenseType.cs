/// <summary>
/// Defense strengths, numbered from None at 0 to Invincible at 3.
/// </summary>
public enum DefenseType
{
	None = 0,
	Basic = 1,
	Powerful = 2,
	Invincible = 3
}
