/*
 * Currencies a price can use: town points, US dollars or merit points.
 */
using Client;

public enum CurrencyType
{
	TownPoints = 1,
	USD = 2,
	MeritPoints = 3,
}
