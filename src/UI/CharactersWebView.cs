/*
 * Currency numbers of the web character shop, as the currency multiplier message keys them (the
 * same numbers as CurrencyType).
 */
namespace UI
{
	public class CharactersWebView
	{
		public enum CurrencyType
		{
			TownPoints = 1,
			MeritPoints = 3
		}
	}
}
