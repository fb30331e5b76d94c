/// <summary>
/// Platform bit flags; Both is Web and Mobile combined, which is 3.
/// </summary>
public enum UserAccountFlagPlatform
{
	Web = (1 << 0),
	Mobile = (1 << 1),
	Both = (1 << 0 | 1 << 1)
}
