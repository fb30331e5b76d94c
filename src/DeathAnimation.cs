/// <summary>
/// Death animation styles, numbered from Hanging at 0 to BlastOff at 7.
/// </summary>
public enum DeathAnimation
{
	Hanging = 0,
	Burning = 1,
	Rock = 2,
	Lightning = 3,
	Drowning = 4,
	Guillotine = 5,
	Pixel = 6,
	BlastOff = 7
}
