/// <summary>
/// Registration outcomes: success, a failure for each field, or an external id still being checked.
/// </summary>
public enum RegistrationStatus
{
	Success,
	InvalidUsername,
	InvalidPassword,
	FamilyShared,
	InvalidEmail,
	InvalidReferAFriend,
	InvalidFacebookId,
	InvalidSteamId,
	ValidatingFacebookId,
	ValidatingSteamId,
	Failed,
}
