// Jobs of the debug tools and the test scenes, each started as the Player's --scene starts it, against the stand-in server.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

public class DebugSceneJobTests
{
	/// <summary>
	/// Returns the first component of type T found on any scene object, or null when none has one,
	/// so a caller that reads its members right away needs the scene to hold that component.
	/// </summary>
	private static T Find<T>() where T : Component
	{
		return Engine.AllSceneObjects(false).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	// Starts the scene and waits for the services of its Bootstrap.
	private static void StartWithServices(JobHarness game, string scene)
	{
		game.StartIn(scene);
		// Waits up to 10 s for the services to finish starting. On failure, the assertion message
		// is the `show` output, so the screen is printed.
		Assert.True(game.WaitUntil(() => GlobalServiceLocator.ApplicationService.IsServiceInitializationComplete, 10f), game.Run("show"));
		// The predicate is never true, so this only lets the game run for 0.1 s before the caller
		// presses anything.
		game.WaitUntil(() => false, 0.1f);
	}

	// Types the name and password into the server view and presses its login button.
	private static void LogIn(JobHarness game, string name, string password)
	{
		game.Run("call DebugServerViewController/UsernameInput.text " + name);
		game.Run("call DebugServerViewController/PasswordInput.text " + password);
		// The `call` command sets each input's text, then clicks with null event data, so the
		// button acts on whatever the two fields hold.
		game.Run("call DebugServerViewController/LoginButton.OnPointerClick null");
		// A login counts as done only when the view shows the name, quoted as `show` prints it, as
		// its UsernameValue.
		Assert.True(game.WaitUntil(() => game.Run("show").Contains("DebugServerViewController/UsernameValue: \"" + name + "\""), 10f), game.Run("show"));
	}

	[Fact]
	public void ServerViewLogsInAndJoinsALobby()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			StartWithServices(game, "DebugServerView");
			LogIn(game, "alice", "secret");
			Assert.Contains("DebugServerViewController/TownPointValue: \"500\"", game.Run("show"));

			game.Run("call DebugServerViewController/JoinLobbyButton.OnPointerClick null");
			Assert.True(game.WaitForScene("Lobby"), game.Run("show"));
			// The join is checked on both sides: the client's scene and the server's record of the
			// account's lobby.
			Assert.NotNull(game.Server.FindAccount("alice").Lobby);
		}
	}

	[Fact]
	public void MessageInspectorListsReceivedMessagesAndShowsTheirFields()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			StartWithServices(game, "MessageInspector");
			LogIn(game, "alice", "secret");
			string row = "MessageInspectorController/ListContentPanel/Row(Clone)";
			Assert.Contains(row + "/MessageNameElement: \"UserInformation\"", game.Run("show"));

			// Rows share one path, and `#1` picks the first of them in the order `show` prints
			// them.
			game.Run("call " + row + "#1.OnPointerClick null");
			string details = game.Run("call MessageInspectorController/MessageDetails.text");
			Assert.Contains("UserInformation (28)", details);
			Assert.Contains("<b>Username</b> (String) : alice", details);
		}
	}

	[Fact]
	public void SoundViewPlaysAndStopsMusic()
	{
		using (JobHarness game = new JobHarness())
		{
			StartWithServices(game, "DebugSoundView");
			game.Run("call DebugSoundViewController/PlayMusicButton.OnPointerClick null");
			// Half a second passes so the music has started before its state is read.
			game.WaitUntil(() => false, 0.5f);
			Assert.Equal("True", game.Run("call AudioController.IsMusicPlaying Sound/Home/HomepageMusic").Trim());
			Assert.Contains(Find<AudioController>().GetComponents<AudioSource>(), s => s.isPlaying && s.clip != null);

			game.Run("call DebugSoundViewController/StopMusicButton.OnPointerClick null");
			// The stop is checked at once, with no wait, so the stop button takes effect within
			// the call.
			Assert.Equal("False", game.Run("call AudioController.IsMusicPlaying Sound/Home/HomepageMusic").Trim());
			Assert.DoesNotContain(Find<AudioController>().GetComponents<AudioSource>(), s => s.isPlaying);

			// The water wheel plays its four clicks in turn: with the music's, five clips are played.
			game.Run("call DebugSoundViewController/WaterWheelButton.OnPointerClick null");
			// Clips are gathered into a set across polls because each source's clip changes as the
			// clicks play in turn, and a clip seen twice counts once.
			HashSet<AudioClip> clips = new HashSet<AudioClip>();
			Assert.True(game.WaitUntil(() =>
			{
				clips.UnionWith(Find<AudioController>().GetComponents<AudioSource>().Where(s => s.clip != null).Select(s => s.clip));
				// The wait succeeds only when exactly five distinct clips have been seen within 2
				// s; the failure message reports how many were seen.
				return clips.Count == 5;
			}, 2f), clips.Count + " clips");
		}
	}

	[Fact]
	public void SimulatorPlaysItsScriptedGameInTheGameScene()
	{
		using (JobHarness game = new JobHarness())
		{
			// The simulator runs its own game, so no login or service wait comes first, and the
			// game may take up to 120 s to reach Discussion.
			game.StartIn("GameSimulator");
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.GameService is DebugGameService service && service.ActiveGameState != null &&
				service.ActiveGameState.CurrentPhase == GameState.Phase.Discussion, 120f), game.Run("show"));

			GameState state = GlobalServiceLocator.GameService.ActiveGameState;
			Assert.False(state.Players[3].IsAlive);
			Assert.False(state.Me.IsAlive);
			string shown = game.Run("show");
			// Only lines whose path ends right at the row item followed by ':' are counted, so
			// each row counts once and its children's longer paths are ignored.
			Assert.Equal(15, shown.Split('\n').Count(line => line.StartsWith("GameSceneUIController/RoleListContainer/RoleListItemPrefab(Clone):")));
			Assert.Contains("GameSceneUIController/WhoDiedAndHowPanel/NameLabel: \"<color=#000000>Me</color> died last night.\"", shown);
			// The day after the first night is the second, as the game server's phases count it.
			Assert.Contains("GameSceneUIController/DayNumberLabel: \"2\"", shown);
		}
	}

	[Fact]
	public void HostsCustomLobbyGetsTheDebugSetupsRoles()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.LogIn("alice", "secret");
			string type = "HomeSceneController/GameModeController/GameTypeList/ItemContainer/ItemTemplate(Clone)";
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("HomeSceneController/PlayButtonLabel: \"Play\""), 10f), game.Output.ToString());
			game.Run("call HomeSceneController.PlayHandler");
			game.WaitUntil(() => false, 0.1f);
			// `#2` picks the second game type in `show` order; the mode click below has no index,
			// so it takes the first mode that type shows.
			game.Run("call " + type + "/button#2.OnPointerClick null");
			game.WaitUntil(() => false, 0.1f);
			game.Run("call " + type + "/GameModeContainer/GameModeListItemPrefab(Clone)/button.OnPointerClick null");
			game.Run("call GameModeSelectViewController.HandleClickPlay");
			Assert.True(game.WaitForScene("Lobby"), game.Run("show"));

			StandInServer.Lobby lobby = game.Server.FindAccount("alice").Lobby;
			// The custom roles reach the server after the lobby scene loads, so the test waits for
			// all three first.
			Assert.True(game.WaitUntil(() => lobby.CustomRoles.Count == 3, 10f), game.Run("show"));
			Assert.Equal(new[] { 1, 2, 31 }, lobby.CustomRoles);
			// The client's names are compared in the same order as the server's ids, which ties
			// each id to its name by position.
			Assert.Equal(new[] { "Sheriff", "Doctor", "Serial Killer" }, GlobalServiceLocator.LobbyService.CurrentLobby.CustomRoles.Select(r => r.Name));
		}
	}

	[Fact]
	public void ControlTestScenesAnswerTheirControls()
	{
		using (JobHarness game = new JobHarness())
		{
			game.StartIn("InputDemo");
			game.Run("call InputDemoController/inputField.text \"a message longer than twenty letters\"");
			// The logged text stops after 20 characters: "a message longer tha" is the first 20 of
			// the submitted text.
			Assert.Contains("You submitted: a message longer tha\n", JobHarness.Log(() => game.Run("call InputDemoController/submitButton.OnPointerClick null")));
			Assert.Contains("InputDemoController/submitButton [button] (disabled)", game.Run("show"));

			// StartIn switches the same harness to another scene, so one game instance serves each
			// scene in turn.
			game.StartIn("StateMachineTest");
			// Each state stays 300 ms from its own entry, so the machine's seven switches take about two seconds.
			Assert.DoesNotContain("Stopping machine.", JobHarness.Log(() =>
			{
				game.Run("call StateMachineTestController/submitButton.OnPointerClick null");
				game.WaitUntil(() => false, 1f);
			}));
			// After the first second the machine has not stopped; a further 2.5 s, 3.5 s in all,
			// covers the roughly two seconds its switches take.
			Assert.Contains("Stopping machine.", JobHarness.Log(() => game.WaitUntil(() => false, 2.5f)));

			game.StartIn("TestChat");
			game.WaitUntil(() => false, 0.1f);
			game.Run("call ChatController.HandleOnSubmit hello");
			string lines = game.Run("show");
			Assert.Contains("NoticeLine(Clone)/TextField: \"<color=#FFFFFF>First</color>\"", lines);
			Assert.Contains("ChatLine(Clone)/TextField: \"<color=#FFFFFF>Sam Rivers: Second</color>\"", lines);
			// The scene's own lines and the submitted line appear together, with the submitted
			// line under the name Me.
			Assert.Contains("ChatLine(Clone)/TextField: \"<color=#FFFFFF>Me: hello</color>\"", lines);

			// This scene's popup needs the services, unlike the scenes before it.
			StartWithServices(game, "Test");
			game.Run("call TestController/PopupButton.OnPointerClick null");
			Assert.Contains("Prefab(Clone)/Button1Text: \"Yes\"", game.Run("show"));
			Assert.Contains("Yes", JobHarness.Log(() => game.Run("call Prefab(Clone)/Button1.OnPointerClick null")));
		}
	}

	[Fact]
	public void DragTestScenesFollowTheDrag()
	{
		using (JobHarness game = new JobHarness())
		{
			game.StartIn("DraggableTest");
			game.WaitUntil(() => false, 0.1f);
			game.Run("drag DraggableTest 25 10");
			Assert.Equal(25f, Find<DraggableTest>().transform.position.x);

			game.StartIn("SlidePanelTest");
			game.WaitUntil(() => false, 0.1f);
			// The panel logs a total delta with the opposite sign to the drag, while its anchored
			// x ends at +40.
			Assert.Contains("End Drag: totalDelta (-40.0, 0.0)", JobHarness.Log(() => game.Run("drag SlidePanelTest 40 0")));
			Assert.Equal(40f, Find<SlidePanelTest>().GetComponent<RectTransform>().anchoredPosition.x);
		}
	}

	[Fact]
	public void ShowTestScenesPlayWhatTheyShow()
	{
		using (JobHarness game = new JobHarness())
		{
			game.StartIn("TestTween");
			game.Run("wait 2.5");
			// The precision argument rounds both values to one decimal place, so an alpha of 0.96
			// still passes.
			Assert.Equal(1f, Find<TestTweenController>().GetComponent<UnityEngine.UI.Image>().color.a, 1);

			StartWithServices(game, "TestStitchedBackground");
			Assert.True(game.WaitUntil(() => Find<StitchedBackground>().GetComponentsInChildren<SpriteRenderer>().Length == 4, 5f));

			StartWithServices(game, "TestScene");
			game.Run("call TestSceneController/AllWalkForwardButton.OnPointerClick null");
			Assert.Contains(Find<TestSceneController>().GetComponentsInChildren<Transform>(), t => t.name == "lwf/characters/Townsman/TopWalking");

			// The log is captured across the scene start and the disable, so all three messages
			// fall in one capture; Contains does not check their order.
			string log = JobHarness.Log(() =>
			{
				game.StartIn("TestStartDisableScript");
				game.WaitUntil(() => false, 0.1f);
				game.Run("call TestStartDisableScript.enabled false");
			});
			Assert.Contains("Enabled\n", log);
			Assert.Contains("Start, yielding\n", log);
			Assert.Contains("Disable\n", log);

			foreach (string scene in new[] { "PVRTCTest", "RustyTestScene" })
			{
				// These scenes are only checked to load: `show` names the active scene.
				game.StartIn(scene);
				Assert.Contains("scene " + scene, game.Run("show"));
			}
		}
	}
}
