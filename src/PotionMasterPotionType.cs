/// <summary>
/// Kinds of potion, with None first at 0, then heal, attack and investigate.
/// </summary>
public enum PotionMasterPotionType
{
	None,
	Heal,
	Attack,
	Investigate,
}
