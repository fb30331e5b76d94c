/*
 * The signed-in user's name, currency totals and currency multipliers, per currency, and the
 * session value (Grist) the server sends with the user information.
 */
using System.Collections.Generic;

public class UserInformation
{
	public string Username = string.Empty;
	public int Grist;
	public Dictionary<CurrencyType, int> CurrencyTotal = new Dictionary<CurrencyType, int>
	{
		{ CurrencyType.TownPoints, 0 },
		{ CurrencyType.MeritPoints, 0 }
	};
	public Dictionary<CurrencyType, float> CurrencyMultiplier = new Dictionary<CurrencyType, float>
	{
		{ CurrencyType.TownPoints, 1f },
		{ CurrencyType.MeritPoints, 1f }
	};
}
