/// <summary>
/// Content access level: -1 when unspecified, then Classic at 0 and Coven at 1.
/// </summary>
public enum PermissionLevel
{
	Unspecified = -1,
	Classic = 0,
	Coven = 1,
}
