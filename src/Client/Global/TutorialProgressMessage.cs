/*
 * Sends tip numbers as decimal text joined by '*'.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Client.Global
{

    public class TutorialProgressMessage : BaseMessage
    {
        public List<int> Tips;

        public TutorialProgressMessage(List<int> tips) : base(MessageType.TutorialProgress)
        {
            Tips = tips;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            // Tips [3, 12] give "3*12", and an empty list sends no payload.
            for (int i = 0; i < Tips.Count; i++)
            {
                writer.Write(Encoding.UTF8.GetBytes(Tips[i].ToString()));

                if (i != Tips.Count - 1)
                    writer.Write('*');
            }
        }
    }
}
