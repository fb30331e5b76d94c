/// <summary>
/// Owned item categories by number, with -1 as Undefined and gaps between values.
/// </summary>
public enum UserItemType
{
	Undefined = -1,
	Character = 1,
	House = 2,
	Background = 3,
	Pet = 4,
	Pack = 5,
	LobbyIcon = 8,
	DeathAnimation = 9,
	Scroll = 16,
	AccountItem = 23,
	Currency = 24,
	Taunt = 25,
	Potion = 26,
	Premium360 = 27,
	PremiumOneTime = 28,
	Steam = 29,
}
