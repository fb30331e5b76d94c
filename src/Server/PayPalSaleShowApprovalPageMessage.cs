/*
 * Carries no payload; sent for an external purchase, nothing reads it yet.
 */
namespace Server
{
	public class PayPalSaleShowApprovalPageMessage : BaseMessage
	{
		public PayPalSaleShowApprovalPageMessage(byte[] data) : base(data)
		{
		}
	}
}
