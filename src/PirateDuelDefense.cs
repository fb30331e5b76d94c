/// <summary>
/// Defense choices in a pirate duel: side step, backpedal or chainmail.
/// </summary>
public enum PirateDuelDefense
{
	SideStep = 1,
	Backpedal = 2,
	Chainmail = 3
}
