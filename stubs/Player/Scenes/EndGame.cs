// Stand-in for the EndGame scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] EndGameValues =
		{
			// The share popups are prefabs; the win popup has an icon for each winning group (1-16).
			"FacebookShareController.shareWinPopup = prefab {WinnerIcons: [new, new, new, new, new, new, new, new, new, new, new, new, new, new, new, new], " +
				"ShareButton.onClick += @.OnClickShareButton}",
			"FacebookShareController.shareAchievementPopup = prefab {ShareButton.onClick += @.OnClickShareButton}",
			// A party member's row is a button that selects it; it then offers to add a friend or to report the player.
			"EndGamePartyMembersListController.EndGamePartyMemberListItemTemplate = prefab <EndGamePartyMemberListItem, Button> {Button.onClick += @.HandleClickThisButton, " +
				"AddFriendButton.onClick += @.HandleClickAddFriend, ReportButton.onClick += @.HandleClickReport}",
			// The details panel's tabs: the results and the players' list, one on at a time.
			"EndGameDetailsPanelController.ToggleGroup = new",
			"EndGameDetailsPanelController.resultsToggle.group = @EndGameDetailsPanelController",
			"EndGameDetailsPanelController/PlayersListToggle.Toggle.group = @EndGameDetailsPanelController",
			"EndGameDetailsPanelController.resultsToggle.onValueChanged += @EndGameDetailsPanelController.OnToggleResultsValueChanged",
			"EndGameDetailsPanelController/PlayersListToggle.Toggle.onValueChanged += @EndGameDetailsPanelController.OnTogglePlayersListValueChanged",
			// The end lobby's chat box: its line and the style of the server's countdown lines.
			"EndGameSceneController.chatController.ListItemRenderers = [prefab ChatLine]",
			"EndGameSceneController.chatController.ChatStyles = {server: new}",
		};
	}
}
