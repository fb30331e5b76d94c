/*
 * Sends the integer as decimal UTF-8 text, so 42 becomes the bytes '4' '2', ended by the
 * terminator.
 */
using System.IO;
using System.Text;

namespace Client.Home
{
    public class InitializeSessionMessage : BaseMessage
    {
        public int A;

        public InitializeSessionMessage(int a) : base(MessageType.InitializeSession)
        {
            A = a;

        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(A.ToString()));

        }
    }
}
