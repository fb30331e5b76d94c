/*
 * Sends the name as raw UTF-8 bytes with no length prefix. The trailing zero byte ends it, and a
 * null name throws.
 */
using System.IO;
using System.Text;

namespace Client.Game
{

    public class RequestNameMessage : BaseMessage
    {
        string Name;

        public RequestNameMessage(string name) : base(MessageType.RequestName)
        {
            Name = name;

        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(Name));

        }
    }
}
