/*
 * Outgoing lobby request carrying only the LobbyStartGame message type, with no payload.
 */
namespace Client.Lobby
{
    public class StartGameMessage : BaseMessage
    {

        public StartGameMessage() : base(MessageType.LobbyStartGame)
        {
        }
    }
}
