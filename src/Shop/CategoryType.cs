/*
 * The shop's categories, by the number the shop data gives each one.
 */
namespace Shop
{
	public enum CategoryType
	{
		Undefined = 0,
		Character = 1,
		House = 2,
		Background = 3,
		Pet = 4,
		LobbyIcon = 5,
		DeathAnimation = 6,
		Scroll = 7,
		Pack = 8,
		Account = 9,
		Potion = 10,
		Taunt = 11,
		TownPoints = 12,
		RedeemCode = 13
	}
}
