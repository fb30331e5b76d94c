/*
 * Sends a command as one byte, followed by raw argument bytes with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Global
{
    public class SystemCommandMessage : BaseMessage
    {
        protected int Command;
        protected byte[] Arguments;

        /// <summary>
        /// The default empty string gives no argument bytes, so the payload is just the command
        /// byte.
        /// </summary>
        public SystemCommandMessage(int command, string args = "") : base(MessageType.SystemCommand)
        {
            Command = command;
            Arguments = Encoding.UTF8.GetBytes(args);
        }

        public SystemCommandMessage(int command, byte[] args) : base(MessageType.SystemCommand)
        {
            Command = command;
            Arguments = args;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            // Only the low byte is kept: command 258 is sent as 2.
            writer.Write((byte)Command);
            writer.Write(Arguments);
        }
    }
}
