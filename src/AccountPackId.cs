/*
 * Ids of the account items that unlock a pack of themes.
 */
public enum AccountPackId
{
	ThemeA = 1
}
