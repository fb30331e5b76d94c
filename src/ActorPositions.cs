/// <summary>
/// Places in the scene where a character actor can stand.
/// </summary>
public enum ActorPositions
{
	Home = 0,
	Town = 1,
	// Village center
	Center = 2,
	// Below ground
	Hanging = 3,
	// Off camera
	Dead = 4,
}
