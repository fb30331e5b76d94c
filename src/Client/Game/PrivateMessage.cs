/*
 * Whispers to a player: the target's position plus one as one byte, then the text as UTF-8 with no
 * length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Game
{
    public class PrivateMessage : BaseMessage
    {
        public int Position;
        public string Message;

        public PrivateMessage(int position, string message) : base(MessageType.PrivateMessage)
        {
            Position = position;
            Message = message;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)(Position + 1));
            writer.Write(Encoding.UTF8.GetBytes(Message));
        }
    }
}
