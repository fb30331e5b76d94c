/// <summary>
/// Animation states a character can play, including execute and dead.
/// </summary>
public enum ActorAnimation
{
	Idle = 0,
	FrontIdle = 1,
	WalkingForward = 2,
	WalkingBackward = 3,
	Execute = 4,
	Dead = 5,
}
