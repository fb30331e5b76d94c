/// <summary>
/// Attack strengths, numbered from None at 0 to Astral at 4.
/// </summary>
public enum AttackType
{
	None = 0,
	Basic = 1,
	Powerful = 2,
	Unstoppabled = 3,
	Astral = 4
}
