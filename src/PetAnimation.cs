/// <summary>
/// Animation states a pet can play, including mourning.
/// </summary>
public enum PetAnimation
{
	Idle = 0,
	WalkingForward = 1,
	WalkingBackward = 2,
	Mourning = 3,
}
