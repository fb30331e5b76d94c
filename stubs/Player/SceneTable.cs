// Stand-in for the Unity scene files: each scene's root components, by type name, for the engine stand-in to build.
using UnityEngine.Internal;

namespace StandInPlayer
{
	// The root controllers of each scene: those that no serialized field of another controller of the scene
	// reaches (the engine stand-in creates the reached ones as it fills the fields). List items, prefab
	// instances and components that the scripts add at run time are left out. A plain entry is an object
	// named after the type, holding a Canvas and the component; "Name: TypeA, TypeB" is an object of that
	// name with those components. Every scene has its main camera, which carries the AudioController.
	// A type that is not in the build is skipped with a log line when the scene loads.
	public static partial class SceneTable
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
			"SettingsController, CloseButton/Button",
			"CustomizationAccountListController",
			"CustomizationProfileShopItemListController",
			"DebugPanelController",
			"BurgerMenu: Drawer, RankedProfileButton/Button, SettingsButton/Button",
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
		};

		// What the scene's objects carry beside a component of the first type (or of a type derived from it):
		// the components that the scripts look up on their own object with GetComponent. "Name/Type" is a
		// child object of that name.
		public static readonly string[][] Companions =
		{
			new[] { "UIController", "DialogProvider" },
			new[] { "Button", "Text/TextMeshProUGUI" },
			new[] { "Graphic", "CanvasRenderer" },
			new[] { "ShopItemController", "Button" },
			new[] { "UserListItem", "Button" },
			new[] { "PartyMemberInviteableListItem", "Button" },
			new[] { "CustomizationMenuButtonController", "Button" },
			new[] { "SingleTargetMenuController", "Button" },
			new[] { "SingleTargetMenuController", "Animator" },
			new[] { "SelfTargetController", "Button" },
			new[] { "SelfTargetController", "Animator" },
			new[] { "WhoDiedAndHowController", "Animator" },
			new[] { "LastWillController", "Animator" },
			new[] { "DeathNoteController", "Animator" },
			new[] { "JudgementPanelController", "Animator" },
			new[] { "HypnotistChoiceListItem", "Image" },
		};

		// Registers the scenes and the components that go with others.
		public static void Register()
		{
			Engine.RegisterScene("Loading", Loading);
			Engine.RegisterScene("Login", Login);
			Engine.RegisterScene("Home", Home);
			Engine.RegisterScene("Lobby", Lobby);
			Engine.RegisterScene("Game", Game);
			Engine.RegisterScene("EndGame", EndGame);
			Engine.RegisterSceneValues("Login", LoginValues);
			Engine.RegisterSceneValues("Home", HomeValues);
			Engine.RegisterSceneValues("Lobby", LobbyValues);
			Engine.RegisterSceneValues("Game", GameValues);
			Engine.RegisterSceneValues("EndGame", EndGameValues);

			foreach (string[] pair in Companions)
			{
				Engine.RegisterCompanion(pair[0], pair[1]);
			}
		}
	}
}
