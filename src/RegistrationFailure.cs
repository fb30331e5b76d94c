/// <summary>
/// Why registration was refused: username or email taken, or a family share rejection.
/// </summary>
public enum RegistrationFailure
{
	UsernameTaken = 1,
	EmailTaken = 2,
	FamilyShareRejection = 3,
}
