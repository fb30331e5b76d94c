/*
 * Decodes a store purchase result from the comma-separated text after the type byte. Six header
 * fields fill Result; then, for an Eligible code only, each following group of three numbers
 * becomes a ProductItem. Any parse or index failure goes to ThrowNetworkMessageFormatException.
 */
using System;

namespace Server
{
	public class ProductPurchaseResultMessage : BaseMessage
	{
		public readonly ProductPurchaseResult Result = new ProductPurchaseResult();

		public ProductPurchaseResultMessage(byte[] data) : base(data)
		{
			try
			{
				var s = BytesToString(data, 1);
				string[] parts = s.Split(',');

				// A bad ProductId, Quantity or SourceData leaves the field at 0 through TryParse,
				// while the enum fields use Int32.Parse and throw; the casts accept undefined enum
				// values.
				int.TryParse(parts[0], out Result.ProductId);
				int.TryParse(parts[1], out Result.Quantity);
				var sourceInt = Int32.Parse(parts[2]);
				Result.Source = (ProductPurchaseResult.ResultSource)sourceInt;
				int.TryParse(parts[3], out Result.SourceData);
				var resultCodeInt = Int32.Parse(parts[4]);
				Result.Code = (ProductPurchaseResult.ResultCode)resultCodeInt;
				var resultCategoryInt = Int32.Parse(parts[5]);
				Result.Category = (ProductPurchaseResult.ResultCategory)resultCategoryInt;

				// Items come in triples in the current protocol.
				if (Result.Code == ProductPurchaseResult.ResultCode.Eligible)
				{
					// For example, 12 parts give items at indexes 6 and 9, and an incomplete
					// trailing group throws.
					for (int i = 6; i < parts.Length; i+=3)
					{
						Result.Items.Add(new ProductItem(int.Parse(parts[i]), int.Parse(parts[i + 1]), int.Parse(parts[i + 2])));
					}
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
