/*
 * Buys a product with in-game currency: the product id and the quantity as UTF-8 text joined by a
 * comma, so product "30200600" times 1 is "30200600,1".
 */
using System.IO;
using System.Text;

namespace Client.Home
{
    public class PurchaseProductMessage : BaseMessage
    {
        public string ProductId;
        public int Quantity;

        public PurchaseProductMessage(string productId, int quantity) : base(MessageType.PurchaseProduct)
        {
            ProductId = productId;
            Quantity = quantity;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(ProductId + "," + Quantity));
        }
    }
}
