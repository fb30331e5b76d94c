/*
 * The server's answer to a purchase: the product and quantity asked for, where the purchase came
 * from, whether it went through, what kind of product it was and, when it did, the items given.
 * Fields, since the result message parses straight into them.
 */
using System.Collections.Generic;

public class ProductPurchaseResult
{
	public enum ResultCode
	{
		Eligible,
		InsufficientFunds,
		AlreadyOwned,
		UnknownProduct,
		_UNUSED_InvalidPrice,
		MaxQuantity,
		NotAvailable
	}

	public enum ResultSource
	{
		Purchase,
		Promo
	}

	public enum ResultCategory
	{
		Item,
		Currency,
		Pack,
		Promotion
	}

	public int ProductId;
	public int Quantity;
	public ResultSource Source;
	public int SourceData;
	public ResultCode Code;
	public ResultCategory Category;
	public IList<ProductItem> Items = new List<ProductItem>();
}
