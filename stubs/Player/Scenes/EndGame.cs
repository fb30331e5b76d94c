// Stand-in for the EndGame scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] EndGameValues =
		{
			// The share popups are prefabs; the win popup has an icon for each winning group (1-16).
			"FacebookShareController.shareWinPopup = prefab {WinnerIcons: [new, new, new, new, new, new, new, new, new, new, new, new, new, new, new, new]}",
			"FacebookShareController.shareAchievementPopup = prefab",
			// The end lobby's chat box: its line and the style of the server's countdown lines.
			"EndGameSceneController.chatController.ListItemRenderers = [prefab ChatLine]",
			"EndGameSceneController.chatController.ChatStyles = {server: new}",
		};
	}
}
