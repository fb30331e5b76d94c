/// <summary>
/// Result of a login attempt: success, still authenticating, or a failure reason.
/// </summary>
public enum LoginStatus
{
	Success,
	Authenticating,
	GenericFailure,
	InvalidClientVersion,
	InvalidPlatform,
	InvalidUsernamePassword,
	InvalidFacebookId,
	InvalidSteamId,
}
