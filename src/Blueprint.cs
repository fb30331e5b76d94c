/*
 * Item type numbers of cauldron awards (as UserItemType numbers them), as constants so that a
 * switch on an award's type can use them.
 */
public static class Blueprint
{
	public const int Avatar = 1;
	public const int House = 2;
	public const int Background = 3;
	public const int Pet = 4;
	public const int LobbyIcon = 8;
	public const int DeathAnimation = 9;
	public const int Scroll = 16;
	public const int Currency = 24;
	public const int Taunt = 25;
}
