/// <summary>
/// Values One and Three, with Invalid at 0 so an unset value is invalid.
/// </summary>
public enum CheckIt
{
	Invalid = 0,
	One = 1,
	Three = 3,
}
