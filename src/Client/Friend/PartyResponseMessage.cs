/*
 * Answers a party invite: the response (Deny 1, Accept 2, Loading 3) as one byte, then the party id
 * as decimal UTF-8 text.
 */
using System.IO;
using System.Text;

namespace Client.Friend
{
    public class PartyResponseMessage : BaseMessage
    {
        public PartyResponse Response;
        public int PartyId;

        public PartyResponseMessage(PartyResponse response, int partyId) : base(MessageType.PartyResponse)
        {
            Response = response;
            PartyId = partyId;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)Response);
            writer.Write(Encoding.UTF8.GetBytes(PartyId.ToString()));
        }
    }
}
