/// <summary>
/// Trap states: building, ready or set.
/// </summary>
public enum TrapStatus
{
	Building = 1,
	Ready = 2,
	Set = 3,
}
