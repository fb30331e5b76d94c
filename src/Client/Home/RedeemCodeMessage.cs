/*
 * Redeems a promotion code: the code as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Home
{
    public class RedeemCodeMessage : BaseMessage
    {
        public string Code;

        public RedeemCodeMessage(string code) : base(MessageType.RedeemCode)
        {
            Code = code;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(Code));
        }
    }
}
