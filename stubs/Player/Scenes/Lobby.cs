// Stand-in for the Lobby scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] LobbyValues =
		{
			// The chat box: its line and the styles that the lobby's lines name.
			"LobbySceneController.ChatBox.ListItemRenderers = [prefab ChatLine]",
			"LobbySceneController.ChatBox.ChatStyles = {info: new, user: new, feedback: new, error: new}",
			// The start button fades through its canvas group.
			"LobbySceneController.StartGameButton.CanvasGroup = new",
			"LobbySceneController.StartGameButton.onClick += @LobbySceneController.HandleClickStartGame",
			// The roles that the debug controller adds to a host's custom lobby.
			"DebugCustomGameController.setup = new {PlayerRole: SHERIFF, AdditionalRoles: [DOCTOR, SERIALKILLER]}",
		};
	}
}
