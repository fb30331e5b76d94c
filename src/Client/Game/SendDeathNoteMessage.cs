/*
 * Sends the death note as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Game
{
    public class SendDeathNoteMessage : BaseMessage
    {
        public string Note;

        public SendDeathNoteMessage(string note) : base(MessageType.SendDeathNote)
        {
            Note = note;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(Note));
        }
    }
}
