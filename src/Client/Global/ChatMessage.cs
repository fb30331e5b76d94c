/*
 * Sends a chat line to the lobby or game as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Global
{
    public class ChatMessage : BaseMessage
    {
        public string Text;

        public ChatMessage(string text) : base(MessageType.Chat)
        {
            Text = text;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(Text));
        }
    }
}
