// Stand-in for the Unity scene files: each scene's root components, by type name, for the engine stand-in to build.
using UnityEngine.Internal;

namespace Player
{
	// The root controllers of each scene: those that no serialized field of another controller of the scene
	// reaches (the engine stand-in creates the reached ones as it fills the fields). List items, prefab
	// instances and components that the scripts add at run time are left out. A plain entry is an object
	// named after the type, holding a Canvas and the component; "Name: TypeA, TypeB" is an object of that
	// name with those components. Every scene has its main camera, which carries the AudioController.
	// A type that is not in the build is skipped with a log line when the scene loads.
	public static class SceneTable
	{
		public static readonly string[] Loading =
		{
			"Main Camera: Camera, AudioController",
			"Bootstrap",
			"LoadingSceneController",
			"PreloadBar",
			"NavigationController",
			"InterServiceCommunicationController",
			"BugReportingConfigureOnly",
			"FramerateMonitor",
		};

		public static readonly string[] Login =
		{
			"Main Camera: Camera, AudioController",
			"LoginSceneController",
			"RegistrationNoticesController",
			"LanguageSelectionController",
			"StandardInputValidator",
			"BackedText",
			"TMProInputFieldClipboard",
			"DebugPanelController",
		};

		public static readonly string[] Home =
		{
			"Main Camera: Camera, AudioController",
			"HomeSceneController",
			"PartyViewController",
			"ShopController",
			"CustomizationViewController",
			"AchievementsViewController",
			"StatisticsViewController",
			"LiveTilesController",
			"FriendsButtonController",
			"FriendsListController",
			"FriendChatPanelController",
			"RankedQueueTimerController",
			"RankedProfileController",
			"SettingsController",
			"CustomizationAccountListController",
			"CustomizationProfileShopItemListController",
			"AchievementsRoleListController",
			"BurgerMenuController",
		};

		public static readonly string[] Lobby =
		{
			"Main Camera: Camera, AudioController",
			"LobbySceneController",
			"LobbySceneChatListener",
			"HostControlPanelController",
			"DebugCustomGameController",
		};

		public static readonly string[] Game =
		{
			"Main Camera: Camera, AudioController, CameraController",
			"GameSceneUIController",
			"GameSceneWorldController",
			"GameSceneChatListener",
			"ModeratorChatListener",
			"TargetMenuController",
			"SelfTargetController",
			"RoleDetailsPanelController",
			"JudgementPanelController",
		};

		public static readonly string[] EndGame =
		{
			"Main Camera: Camera, AudioController",
			"EndGameSceneController",
			"EndGameDetailsPanelController",
			"EndGameStatsPanelController",
			"EndGamePartyMembersListController",
			"EndGameQuickPingController",
			"EndGameRankUpController",
			"EndGameSkinsController",
			"EndGameLwfRendererController",
			"FacebookShareController",
			"ShareWinPopupController",
		};

		// Registers the scenes in build order (Loading is index 0) and the components that go with others.
		public static void Register()
		{
			Engine.RegisterScene("Loading", Loading);
			Engine.RegisterScene("Login", Login);
			Engine.RegisterScene("Home", Home);
			Engine.RegisterScene("Lobby", Lobby);
			Engine.RegisterScene("Game", Game);
			Engine.RegisterScene("EndGame", EndGame);

			// Every UI controller's object carries the dialog provider that its ShowDialog looks for.
			Engine.RegisterCompanion("UIController", "DialogProvider");
		}
	}
}
