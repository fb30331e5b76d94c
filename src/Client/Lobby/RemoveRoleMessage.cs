/*
 * The host removes the role at an index of the custom role list: the index plus one, as one byte.
 */
using System.IO;

namespace Client.Lobby
{
    public class RemoveRoleMessage : BaseMessage
    {
        public int Index;

        public RemoveRoleMessage(int index) : base(MessageType.RemoveRole)
        {
            Index = index;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)(Index + 1));
        }
    }
}
