/*
 * Product type numbers of cauldron awards that the cauldron view checks (currency as UserItemType
 * numbers it).
 */
namespace Wellezo.Core.Serialization
{
	public enum ProductType
	{
		PRODUCT_TYPE_CURRENCY = 24
	}
}
