/// <summary>
/// Player away state: active, away from keyboard, or timed out.
/// </summary>
public enum AFKStatus
{
	Active = 1,
	AFK = 2,
	Timeout = 3,
}
