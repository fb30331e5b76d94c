// Jobs of the mode list, the lobby, the game and the end screen, played from the game's start against the stand-in server.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

public class GameJobTests
{
	// Logs in as alice and, once Home has started, opens the mode list with the Play button.
	internal static void OpenModeList(JobHarness game)
	{
		AccountJobTests.EnterHome(game);
		game.Run("call HomeSceneController.PlayHandler");
		game.Run("wait 0.1");
	}

	// Clicks the game type of that name in the mode list (its button), then the first mode it shows.
	internal static void PickMode(JobHarness game, string typeName)
	{
		Click(game, "HomeSceneController/GameModeController/GameTypeList/ItemContainer/ItemTemplate(Clone)/button", go => go.GetComponentInParent<GameTypeListItem>().Data.Name == typeName);
		game.Run("wait 0.1");
		game.Run("call GameModeListItem.HandleClick");
	}

	// Picks the first mode of the type and presses Play, then waits for the scene.
	internal static void Play(JobHarness game, string typeName, string scene)
	{
		OpenModeList(game);
		PickMode(game, typeName);
		Assert.Equal("", game.Run("call HomeSceneController/GameModeController/ButtonPlaySolo.OnPointerClick null"));
		Assert.True(game.WaitForScene(scene), "Play did not reach " + scene + ": " + game.Output);
		if (scene == "Lobby")
		{
			// The lobby is ready once its controller's start has shown the mode's name.
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("LobbySceneController/LobbyName: \"" + GlobalServiceLocator.LobbyService.CurrentLobby.GameMode.Label + "\""), 10f), game.Output.ToString());
		}
	}

	// The text of every chat line shown, as it reads on the screen (without its style's rich-text tags).
	internal static List<string> ChatLines()
	{
		return UnityEngine.Object.FindObjectsOfType<BasicChatListItem>().Where(i => i.gameObject.activeInHierarchy).Select(i => Regex.Replace(i.TextField.text, "<[^>]*>", "")).ToList();
	}

	// Presses the button of that path on the row that shows what the test looks for: rows share their buttons'
	// path (as `show` prints it), and `#n` picks one among those shown, in the order `show` prints them. A row that
	// a refresh brings (a new phase's buttons) is waited for, and pressed once it has been drawn (a frame on, when
	// its start has run).
	internal static void Click(JobHarness game, string path, System.Func<GameObject, bool> row)
	{
		System.Func<int> find = () => Engine.AllSceneObjects(false).Where(go => Engine.PathOf(go) == path).ToList().FindIndex(go => row(go)) + 1;
		game.WaitUntil(() => find() > 0, 5f);
		game.Player.Step();
		int n = find();
		Assert.True(n > 0, "no such row for " + path + ":\n" + game.Run("show"));
		Assert.Equal("", game.Run("call " + path + "#" + n + ".OnPointerClick null"));
	}

	// The host adds each of these roles ("Category/Role").
	private static void AddRoles(JobHarness game, string[] roles)
	{
		foreach (string role in roles)
		{
			AddRole(game, role.Split('/')[0], role.Split('/')[1]);
		}
	}

	// The host adds a role from the catalog: opens its category (the category's button), then presses the role.
	internal static void AddRole(JobHarness game, string category, string roleName)
	{
		string entries = "LobbySceneController/CatalogList/ItemContainer/ItemTemplate(Clone)/";
		if (!UnityEngine.Object.FindObjectsOfType<CatalogEntryListItem>().First(e => e.Data.Label == category).Selected)
		{
			Click(game, entries + "Button", go => go.GetComponentInParent<CatalogEntryListItem>().Data.Label == category);
			game.WaitUntil(() => false, 0.1f);
		}
		Click(game, entries + "RoleContainer/RoleListItemPrefab(Clone)/button", go => go.GetComponentInParent<RoleListItem>().Data.Name == roleName);
	}

	// Removes the roles that the lobby's debug setup added for the host, pressing each row's button.
	internal static void ClearRoles(JobHarness game)
	{
		Assert.True(game.WaitUntil(() => HostRoles().Count > 0, 5f), "the lobby's setup added no roles");
		while (HostRoles().Count > 0)
		{
			int count = HostRoles().Count;
			Click(game, "LobbySceneController/HostRoleList/ItemContainer/ItemTemplate(Clone)/button", go => true);
			Assert.True(game.WaitUntil(() => HostRoles().Count < count, 5f), "a role was not removed");
		}
	}

	// The roles the host's list shows.
	internal static List<string> HostRoles()
	{
		return UnityEngine.Object.FindObjectOfType<LobbySceneController>().HostRoleList.GetListData().Select(r => r.Name).ToList();
	}

	// Hosts a Custom lobby of these seven roles ("Category/Role") and starts it. By default six Sheriffs and one
	// Consigliere: no one kills by night, so the days come with everyone alive.
	internal static void HostCustomGame(JobHarness game, params string[] roles)
	{
		if (roles.Length == 0)
		{
			roles = Enumerable.Repeat("Town/Sheriff", 6).Concat(new[] { "Mafia/Consigliere" }).ToArray();
		}
		Play(game, "Custom", "Lobby");
		ClearRoles(game);
		AddRoles(game, roles);
		Assert.True(game.WaitUntil(() => GlobalServiceLocator.LobbyService.CurrentLobby.Users.Count == 7, 10f), "users " + GlobalServiceLocator.LobbyService.CurrentLobby.Users.Count);
		game.Run("call LobbySceneController/StartGameButton.OnPointerClick null");
	}

	// Hosts a Custom lobby that bob (a remote client) joins, of these eight roles ("Category/Role"), starts it and waits
	// for its Game scene.
	internal static void HostCustomGameWith(JobHarness game, RemoteClient bob, params string[] roles)
	{
		Play(game, "Custom", "Lobby");
		ClearRoles(game);
		bob.Send(new Client.Home.JoinGameMessage(2));
		Assert.True(game.WaitUntil(() => GlobalServiceLocator.LobbyService.CurrentLobby.Users.Count == 8, 10f), "bob did not join");
		AddRoles(game, roles);
		game.Run("call LobbySceneController/StartGameButton.OnPointerClick null");
		Assert.True(game.WaitForScene("Game"), "the custom game did not start");
	}

	internal static void PlayClassicGame(JobHarness game)
	{
		Play(game, "Casual", "Game");
	}

	// Hosts the custom game above and waits for its first voting, everyone alive.
	internal static void PlayCustomGameToVoting(JobHarness game)
	{
		HostCustomGame(game);
		Assert.True(game.WaitForScene("Game"), "the custom game did not start");
		Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Voting, 60f), "phase " + State.CurrentPhase);
	}

	// Presses a button of the target row that shows that player ("VoteButton", "AbilityButton"...).
	internal static void Press(JobHarness game, Player player, string button)
	{
		Click(game, "GameSceneUIController/TargetMenuController/ItemContainer/TargetListItemPrefab(Clone)/ActionPanelContainer/ActionPanel(Clone)/" + button,
			go => go.GetComponentInParent<TargetMenuItemController>().Data.Player == player);
	}

	// The first living player other than me.
	internal static Player Other()
	{
		return State.Players.First(p => p != State.Me && p.IsAlive);
	}

	internal static GameState State { get { return GlobalServiceLocator.GameService.ActiveGameState; } }

	[Fact]
	public void PickingAModeShowsItsDescription()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			OpenModeList(game);
			PickMode(game, "Casual");
			Assert.Equal("Classic", GlobalServiceLocator.GameRulesService.GetGameRules().GameTypes.First(t => t.Name == "Casual").GameModes.First().Label);
			Assert.Contains("GameModeController/LabelGameModeDescTitle: \"Classic\"", game.Run("show"));
		}
	}

	[Fact]
	public void PlayingAModeJoinsItsLobby()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.TimeScale = 1;
			Play(game, "Casual", "Lobby");
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.LobbyService.CurrentLobby.Users.Count > 1));
			Assert.Contains(GlobalServiceLocator.LobbyService.CurrentLobby.Users, u => u.Username == "alice");
		}
	}

	[Fact]
	public void LobbyChatShowsTheLineSent()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.TimeScale = 1;
			Play(game, "Casual", "Lobby");
			game.Run("call ChatController.HandleOnSubmit \"hello town\"");
			Assert.True(game.WaitUntil(() => ChatLines().Any(l => l.Contains("alice") && l.Contains("hello town")), 10f), string.Join("\n", ChatLines()));
		}
	}

	[Fact]
	public void LeavingTheLobbyReturnsHome()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.TimeScale = 1;
			Play(game, "Casual", "Lobby");
			game.Run("call LobbySceneController.handleClickLeaveLobby");
			Assert.True(game.WaitForScene("Home", 10f));
			Assert.Null(game.Server.FindAccount("alice").Lobby);
		}
	}

	[Fact]
	public void PickedNameIsTheGameName()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.TimeScale = 5;
			PlayClassicGame(game);
			game.Run("call GameSceneUIController/PickNamesInput.text Rowan");
			game.Run("call GameSceneUIController.HandleUserSubmittedName");
			Assert.True(game.WaitUntil(() => State.Me != null && State.Me.Name == "Rowan", 20f), "name: " + State.Me?.Name);
			Assert.True(game.WaitUntil(() => ChatLines().Contains("Rowan has been chosen."), 5f), string.Join("\n", ChatLines()));
		}
	}

	[Fact]
	public void ClassicGameRunsToTheEndScreenAndHome()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayClassicGame(game);
			// Role reveal: the role card names the role the server dealt.
			Assert.True(game.WaitUntil(() => State.Me != null && State.Me.CurrentRole != null, 20f));
			string role = State.Me.CurrentRole.Name;
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("GameSceneUIController/PlayerRole: \"" + role + "\"")), game.Output.ToString());
			// Day and night: the phases follow one another.
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 30f), "phase " + State.CurrentPhase);
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Discussion, 30f), "phase " + State.CurrentPhase);
			// Game over: the end screen, and its leave button takes the user home. The rest of the game runs
			// at a faster pace, so that a game of many days still ends within the wait.
			game.Server.TimeScale = 60;
			Assert.True(game.WaitForScene("EndGame", 240f), "no end screen");
			// A Casual game counts as a practice game for ranked play.
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.UserService.RankedInfoMap[6].PracticeGamesPlayed == 1, 10f), "not counted");
			game.Run("call EndGameSceneController.HandleClickLeave");
			Assert.True(game.WaitForScene("Home", 10f), "leave: " + game.Output);
		}
	}

	[Fact]
	public void HostsCustomRoleListAndStartsIt()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			HostCustomGame(game);
			Assert.True(new[] { "Sheriff", "Sheriff", "Sheriff", "Sheriff", "Sheriff", "Sheriff", "Consigliere" }.SequenceEqual(HostRoles()), string.Join(",", HostRoles()));
			Assert.True(game.WaitForScene("Game"), "the host's start did not start the game");
			Assert.True(game.WaitUntil(() => State.RoleList.Count == 7, 20f));
			Assert.Equal(6, State.RoleList.Count(r => r.Name == "Sheriff"));
		}
	}

	[Fact]
	public void VotesPutThePlayerOnTrialAndGuiltyLynchesThem()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayCustomGameToVoting(game);
			// A Sheriff, so that the game goes on.
			Player accused = State.Players.First(p => p != State.Me && RoleJobTests.DealtRole(game, p) == "Sheriff");
			Press(game, accused, "VoteButton");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Defense, 20f), "phase " + State.CurrentPhase);
			Assert.Same(accused, State.PlayerOnTrial);
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Judgement, 20f), "phase " + State.CurrentPhase);
			game.Run("call GameSceneUIController.HandleGuiltySelected");
			Assert.True(game.WaitUntil(() => !accused.IsAlive, 20f), "the accused lives");
			// The role is revealed on the death panel, then the body goes to the graveyard.
			Assert.True(game.WaitUntil(() => accused.Tags.IsSet(PlayerTag.Graveyard), 60f), "the lynched player is not in the graveyard");
		}
	}

	[Fact]
	public void GameChatAndWhisperShowTheLines()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			HostCustomGameWith(game, bob, Enumerable.Repeat("Town/Sheriff", 7).Append("Mafia/Consigliere").ToArray());
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Voting, 60f), "phase " + State.CurrentPhase);
			Player other = State.Players[RoleJobTests.Seat(game, "bob")];
			game.Run("call ChatController.HandleOnSubmit \"good day\"");
			game.Run("call ChatController.HandleOnSubmit \"/w " + (other.Position + 1) + " psst\"");
			bob.Send(new Client.Game.PrivateMessage(State.Me.Position, "hush"));
			// The sender's line names the recipient, the recipient's the sender.
			Assert.True(game.WaitUntil(() => ChatLines().Any(l => l.Contains("good day")) && ChatLines().Contains("To " + other.Name + ": psst")
				&& ChatLines().Contains("From " + other.Name + ": hush"), 10f), string.Join("\n", ChatLines()));
		}
	}

	// A death by night shows the death panel, then the will that the dead wrote by day. Bob, a remote player,
	// kills alice: eight Serial Killers, so no computer player has a foe.
	[Fact]
	public void NightDeathShowsTheDeathPanelAndTheWill()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			game.Server.TimeScale = 5;
			HostCustomGameWith(game, bob, Enumerable.Repeat("Neutral/Serial Killer", 8).ToArray());
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.FirstDay, 30f), "phase " + State.CurrentPhase);
			game.Run("call GameSceneUIController.HandleClickLastWill");
			game.Run("call GameSceneUIController/MyLastWill/LastWillInput.text \"Bob did it\"");
			game.Run("call GameSceneUIController/MyLastWill/CloseButton.OnPointerClick null");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 30f), "phase " + State.CurrentPhase);
			bob.Send(new Client.Game.NightTargetMessage(State.Me.Position));
			Assert.True(game.WaitUntil(() => game.Run("show").Contains(State.Me.Name + "</color> died last night."), 30f), "no death panel: " + game.Output);
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("GameSceneUIController/WhoDiedLastWill/LastWillInput [input] \"Bob did it\""), 30f), "no will: " + game.Output);
		}
	}

	// On the end screen the winner selects the other user's row: Add friend sends that account a friend request, and
	// Report opens the report form, whose Submit reaches the server. Eight Sheriffs: the Town, both users, wins.
	[Fact]
	public void EndScreenRowAddsTheOtherAsFriendAndReportsThem()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			HostCustomGameWith(game, bob, Enumerable.Repeat("Town/Sheriff", 8).ToArray());
			Assert.True(game.WaitForScene("EndGame", 120f), game.Run("show"));
			string row = "EndGamePartyMembersListController/ItemContainer/EndGamePartyMemberListItemTemplate(Clone)";
			System.Func<GameObject, bool> bobs = go => go.GetComponentInParent<EndGamePartyMemberListItem>().Data.AccountName == "bob";
			Click(game, row, bobs);
			Click(game, row + "/AddFriendButton", bobs);
			game.Run("call AddFriendPopupController.OnClickAdd");
			Assert.True(game.WaitUntil(() => game.Server.FindAccount("bob").FriendRequestsFrom.Contains(game.Server.FindAccount("alice").Id), 10f), game.Run("show"));
			Click(game, row, bobs);
			Click(game, row + "/ReportButton", bobs);
			Assert.True(game.WaitUntil(() => UnityEngine.Object.FindObjectOfType<ReportPlayerController>() != null, 5f), "no report form");
			game.WaitUntil(() => false, 0.2f);
			game.Run("call Bootstrap/ReportPlayerPrefab(Clone)/DetailsInput.text \"rude\"");
			game.Run("call Bootstrap/ReportPlayerPrefab(Clone)/SubmitButton.OnPointerClick null");
			Assert.True(game.WaitUntil(() => game.Server.FindAccount("alice").Game?.Reports.Any(r => r.Description == "rude" && r.From.Name == "alice") == true, 5f), game.Output.ToString());
		}
	}

	[Fact]
	public void LeavingTheGameReturnsHome()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayCustomGameToVoting(game);
			// The leave asks first: No keeps the user in the game, Yes leaves.
			game.Run("call GameSceneUIController/LeaveGameButton.OnPointerClick null");
			Assert.Contains("Prefab(Clone)/MessageText: \"Leaving now counts as a loss.\"\nPrefab(Clone)/Button1 [button]\nPrefab(Clone)/Button1/Text: \"\"\nPrefab(Clone)/Button1Text: \"Yes\"\nPrefab(Clone)/Button2 [button]\nPrefab(Clone)/Button2/Text: \"\"\nPrefab(Clone)/Button2Text: \"No\"", game.Run("show"));
			Assert.Equal("", game.Run("call Prefab(Clone)/Button2.OnPointerClick null"));
			game.Run("wait 0.1");
			Assert.DoesNotContain("\nPrefab(Clone)/", game.Run("show"));
			Assert.NotNull(game.Server.FindAccount("alice").Game);
			game.Run("call GameSceneUIController/LeaveGameButton.OnPointerClick null");
			Assert.Equal("", game.Run("call Prefab(Clone)/Button1.OnPointerClick null"));
			Assert.True(game.WaitForScene("Home", 10f), "leave: " + game.Output);
			Assert.Null(game.Server.FindAccount("alice").Game);
		}
	}

	[Fact]
	public void RankedQueueFindsAGameOnceAccepted()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			OpenModeList(game);
			PickMode(game, "Ranked");
			game.Run("call GameModeSelectViewController.HandleClickPlay");
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.LobbyService.IsInRankedQueue, 10f), "not queued: " + game.Output);
			Assert.True(game.WaitUntil(() => UnityEngine.Object.FindObjectOfType<AcceptRankedPopupController>() != null, 20f), "no accept popup");
			game.Run("call AcceptRankedPopupController.HandleClickAccept");
			Assert.True(game.WaitForScene("Lobby", 10f), "accepting did not join: " + game.Output);
			Assert.Equal(LobbyType.Ranked, GlobalServiceLocator.LobbyService.CurrentLobby.GameMode.LobbyType);
		}
	}

	[Fact]
	public void DeathNoteWrittenIsKept()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			// Seven Serial Killers: every role has a death note, and no one has a foe to kill.
			game.Server.TimeScale = 5;
			HostCustomGame(game, Enumerable.Repeat("Neutral/Serial Killer", 7).ToArray());
			Assert.True(game.WaitForScene("Game"), "the custom game did not start");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.FirstDay, 30f), "phase " + State.CurrentPhase);
			game.Run("call GameSceneUIController.HandleClickDeathNote");
			game.Run("call GameSceneUIController/DeathNote(Clone)/DeathNoteInput.text \"Rest in peace\"");
			game.Run("call GameSceneUIController/DeathNote(Clone)/CloseButton.OnPointerClick null");
			Assert.Equal("Rest in peace", State.Me.MurderNote);
		}
	}

	// The host's start is checked before it is sent: one role per player, and the rule set's limits.
	[Fact]
	public void HostStartRefusesAShortOrBrokenRoleList()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			Play(game, "Custom", "Lobby");
			ClearRoles(game);
			AddRole(game, "Town", "Jailor");
			game.Run("call LobbySceneController/StartGameButton.OnPointerClick null");
			Assert.Contains("The role list must have one role per player.", game.Run("show"));
			game.Run("call DialogController.HandleClickButton1");
			for (int i = 0; i < 6; i++)
			{
				AddRole(game, "Town", "Jailor");
			}
			game.Run("call LobbySceneController/StartGameButton.OnPointerClick null");
			Assert.Contains("Only 1 Jailor may be in the role list.", game.Run("show"));
			game.WaitUntil(() => false, 0.5f);
			Assert.Equal("Lobby", UnityEngine.Internal.Engine.ActiveScene);
			Assert.Null(game.Server.FindAccount("alice").Lobby.StartAt);
		}
	}

	// A name another player holds is refused, and the chat says why.
	[Fact]
	public void TakenNameIsRefused()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.TimeScale = 5;
			PlayClassicGame(game);
			Assert.True(game.WaitUntil(() => State.Players.Any(p => p != State.Me && !string.IsNullOrEmpty(p.Name)), 10f), "no other names");
			string taken = State.Players.First(p => p != State.Me && !string.IsNullOrEmpty(p.Name)).Name;
			game.Run("call GameSceneUIController/PickNamesInput.text " + taken.ToLowerInvariant());
			game.Run("call GameSceneUIController.HandleUserSubmittedName");
			Assert.True(game.WaitUntil(() => ChatLines().Contains("That name is taken."), 10f), string.Join("\n", ChatLines()));
		}
	}

	// An innocent verdict spares the accused: the trial ends with everyone alive.
	[Fact]
	public void InnocentVerdictSparesTheAccused()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayCustomGameToVoting(game);
			Player accused = Other();
			Press(game, accused, "VoteButton");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Judgement, 20f), "phase " + State.CurrentPhase);
			game.Run("call GameSceneUIController.HandleInnocentSelected");
			Assert.True(game.WaitUntil(() => ChatLines().Any(l => l.StartsWith("The town decided to spare " + accused.Name + " by a vote of 6 to 0")), 20f), string.Join("\n", ChatLines()));
			Assert.True(accused.IsAlive);
		}
	}
}
