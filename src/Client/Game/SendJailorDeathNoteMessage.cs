/*
 * Sends the jailor's execution note as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Game
{
    public class SendJailorDeathNoteMessage : BaseMessage
    {
        public string Note;

        public SendJailorDeathNoteMessage(string note) : base(MessageType.SendJailorDeathNote)
        {
            Note = note;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(Note));
        }
    }
}
