/*
 * One item a purchase or a cauldron gives: its item type number (as UserItemType numbers them),
 * its id and how many.
 */
public class ProductItem
{
	public enum ItemType
	{
		Character = 1,
		House = 2,
		Background = 3,
		Pet = 4,
		Pack = 5,
		LobbyIcon = 8,
		DeathAnimation = 9,
		Scroll = 16,
		AccountFeature = 22,
		AccountItem = 23,
		Currency = 24,
		Taunt = 25,
		Potion = 26,
		Promotion = 98
	}

	public int Type;
	public int Id;
	public int Quantity;

	public ProductItem(int type, int id, int quantity)
	{
		Type = type;
		Id = id;
		Quantity = quantity;
	}
}
