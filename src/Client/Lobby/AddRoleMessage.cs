/*
 * The host adds a role to the custom role list: the role id plus one, as one byte.
 */
using System.IO;

namespace Client.Lobby
{
    public class AddRoleMessage : BaseMessage
    {
        public int RoleId;

        public AddRoleMessage(int roleId) : base(MessageType.AddRole)
        {
            RoleId = roleId;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)(RoleId + 1));
        }
    }
}
