// Stand-in for the DebugServerView scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] DebugServerViewValues =
		{
			// A joining player's row: a button with a text that the view names.
			"DebugServerViewController.ListItem = prefab <Button, Label/UnityEngine.UI.Text>",
			"DebugServerViewController/LoginButton.Button.onClick += @DebugServerViewController.HandleLogin",
			"DebugServerViewController/JoinLobbyButton.Button.onClick += @DebugServerViewController.HandleJoinLobby",
			"DebugServerViewController/PurchaseButton.Button.onClick += @DebugServerViewController.HandlePurchaseProductClicked",
		};
	}
}
