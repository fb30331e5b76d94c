/// <summary>
/// Result of a name change: success, name unavailable, or no name change owned.
/// </summary>
public enum NameChangeResultCode
{
	Success = 1,
	NameUnavailable = 2,
	DoesNotOwnNameChange = 3
}
