// Stand-in for the Unity scene files: each scene's root components, by type name, for the engine stand-in to build.
using System.Linq;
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
			"LoginSceneController, RegisterButton/Button",
			"RegistrationNoticesController, AgreeButton/Button, DisagreeButton/Button",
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
			"EndGameDetailsPanelController, PlayersListToggle/Toggle",
			"EndGameStatsPanelController",
			"EndGamePartyMembersListController",
			"EndGameQuickPingController",
			"EndGameRankUpController",
			"EndGameSkinsController",
			"EndGameLwfRendererController",
			"FacebookShareController",
		};

		// The debug tools and the test scenes, each played on its own as the editor plays a scene: its name, then its
		// root entries after the main camera. A tool that uses the services has the Bootstrap (and no
		// NavigationController, so it stays in its scene); the message inspector lists what the server sends once a
		// user has logged in with the server view beside it.
		public static readonly string[][] DebugScenes =
		{
			new[] { "DebugServerView", "Bootstrap", "DebugServerViewController, LoginButton/Button, JoinLobbyButton/Button, PurchaseButton/Button" },
			new[] { "MessageInspector", "Bootstrap", "MessageInspectorController", "DebugServerViewController, LoginButton/Button, JoinLobbyButton/Button, PurchaseButton/Button" },
			new[] { "DebugSoundView", "Bootstrap", "DebugSoundViewController, PlayMusicButton/Button, PlayMusicEffectButton/Button, StopMusicButton/Button, WaterWheelButton/Button" },
			new[] { "TestScene", "Bootstrap", "TestSceneController, AllIdleButton/Button, AllWalkForwardButton/Button, AllWalkBackButton/Button" },
			new[] { "Test", "Bootstrap", "TestController, PopupButton/Button" },
			new[] { "TestStitchedBackground", "Bootstrap", "TestStitchedBackground: StitchedBackground, TestStitchedBackground" },
			new[] { "TestTween", "TestTweenController" },
			new[] { "StateMachineTest", "StateMachineTestController" },
			new[] { "InputDemo", "InputDemoController" },
			new[] { "DraggableTest", "DraggableTest" },
			new[] { "SlidePanelTest", "SlidePanelTest" },
			new[] { "TestChat", "TestChat" },
			new[] { "TestStartDisableScript", "TestStartDisableScript" },
			new[] { "PVRTCTest", "PVRTCTest" },
			new[] { "RustyTestScene", "RustyTestSceneController" },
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
			foreach (string[] scene in DebugScenes)
			{
				Engine.RegisterScene(scene[0], new[] { "Main Camera: Camera, AudioController" }.Concat(scene.Skip(1)).ToArray());
			}
			// The Game scene played by GameSimulator on the debug services.
			Engine.RegisterScene("GameSimulator", new[] { "Bootstrap" }.Concat(Game).Append("GameSimulator").ToArray());
			Engine.RegisterSceneValues("DebugServerView", DebugServerViewValues);
			Engine.RegisterSceneValues("MessageInspector", DebugServerViewValues.Concat(MessageInspectorValues).ToArray());
			Engine.RegisterSceneValues("DebugSoundView", DebugSoundViewValues);
			Engine.RegisterSceneValues("GameSimulator", GameValues.Concat(GameSimulatorValues).ToArray());
			Engine.RegisterSceneValues("TestScene", TestSceneValues);
			Engine.RegisterSceneValues("Test", TestValues);
			Engine.RegisterSceneValues("TestTween", TestTweenValues);
			Engine.RegisterSceneValues("StateMachineTest", StateMachineTestValues);
			Engine.RegisterSceneValues("InputDemo", InputDemoValues);
			Engine.RegisterSceneValues("TestChat", TestChatValues);
			Engine.RegisterSceneValues("TestStitchedBackground", TestStitchedBackgroundValues);

			foreach (string[] pair in Companions)
			{
				Engine.RegisterCompanion(pair[0], pair[1]);
			}
		}
	}
}
