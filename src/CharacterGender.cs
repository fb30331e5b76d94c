/// <summary>
/// Character gender values: Male is 0 and Female is 1.
/// </summary>
public enum CharacterGender
{
	Male = 0,
	Female = 1,
}
