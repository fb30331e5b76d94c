/*
 * Sends the player's cosmetic choices and in-game name as one comma-separated UTF-8 text payload.
 */
using System.IO;
using System.Text;


namespace Client.Home
{
    public class SendCustomizationSettingsMessage : BaseMessage
    {
        public UserSelections Selections;

        public SendCustomizationSettingsMessage(UserSelections selections) : base(MessageType.SendCustomizationSettings)
        {
            Selections = selections;

        }

        /// <summary>
        /// The fields go in a fixed order, each as its ToString text: character, house, background,
        /// pet, lobby icon, death animation, three scrolls, then the name. With numeric values this
        /// looks like "3,1,0,2,5,0,7,8,9,Name". Fewer than three scroll entries, or a null name,
        /// throws before the packet is done.
        /// </summary>
        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(Selections.character.ToString()));
            writer.Write(',');
            writer.Write(Encoding.UTF8.GetBytes(Selections.house.ToString()));
            writer.Write(',');
            writer.Write(Encoding.UTF8.GetBytes(Selections.background.ToString()));
            writer.Write(',');
            writer.Write(Encoding.UTF8.GetBytes(Selections.pet.ToString()));
            writer.Write(',');
            writer.Write(Encoding.UTF8.GetBytes(Selections.lobbyIcon.ToString()));
            writer.Write(',');
            writer.Write(Encoding.UTF8.GetBytes(Selections.deathAnimation.ToString()));
            writer.Write(',');
            writer.Write(Encoding.UTF8.GetBytes(Selections.scrolls[0].ToString()));
            writer.Write(',');
            writer.Write(Encoding.UTF8.GetBytes(Selections.scrolls[1].ToString()));
            writer.Write(',');
            writer.Write(Encoding.UTF8.GetBytes(Selections.scrolls[2].ToString()));
            writer.Write(',');
            // The name comes last with no trailing comma, and the packet's zero byte ends it.
            writer.Write(Encoding.UTF8.GetBytes(Selections.inGameName));
        }
    }

}
