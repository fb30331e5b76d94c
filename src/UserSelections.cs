/*
 * The cosmetics the user has chosen: character, house, background, pet, lobby icon, death
 * animation, three scroll slots and the in-game name. Fields, since the selection message parses
 * straight into them.
 */
public class UserSelections
{
	public int character;
	public int house;
	public int background;
	public int pet;
	public int lobbyIcon;
	public int deathAnimation;
	public int[] scrolls = new int[3];
	public string inGameName = string.Empty;

	public UserSelections Clone()
	{
		UserSelections copy = (UserSelections)MemberwiseClone();
		copy.scrolls = (int[])scrolls.Clone();
		return copy;
	}
}
