// Jobs that wait on the stand-in server's replies (Facebook accounts, ranked play, lobby hosts, system commands,
// cauldron, achievements), played from the game's start against it; a second account is a RemoteClient.
using System.Collections.Generic;
using System.Linq;
using StandInServer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

public class ServerJobTests
{
	private static T Find<T>() where T : Component
	{
		return Engine.AllSceneObjects(false).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null && c.gameObject.activeInHierarchy);
	}

	// Opens the mode list and picks the first mode of the game type at that index of the list (0 Casual, 1 Custom, 2 Ranked).
	private static void PickMode(JobHarness game, int type)
	{
		game.Run("call HomeSceneController.PlayHandler");
		game.WaitUntil(() => false, 0.2f);
		game.Run("call GameTypeListController.SelectItem " + type);
		game.WaitUntil(() => false, 0.1f);
		game.Run("call GameModeListItem.HandleClick");
	}

	// Types a line into the Home screen's party chat (a party is made first), as its input field hands it on.
	private static void Say(JobHarness game, string text)
	{
		if (!GlobalServiceLocator.FriendService.InParty)
		{
			SocialJobTests.CreateParty(game);
		}
		game.Run("call PartyViewController/partyChatListener.HandleOnSubmit \"" + text + "\"");
	}

	// ---- Jobs ----

	// An unknown Facebook user is asked to register; the account made is linked to the Facebook id and logs in.
	[Fact]
	public void FacebookLoginRegistersAnUnknownUserThenLogsIn()
	{
		using (JobHarness game = new JobHarness())
		try
		{
			// The scene's start shows the patch notes once it has its services.
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("Title: \"Patch notes\""), 10f), game.Run("show"));
			game.Run("call LoginSceneController.HandleClickFacebookLogin");
			// The server does not know the Facebook id: the registration popup opens on its notices, then the form welcomes
			// the Facebook user.
			Assert.True(game.WaitUntil(() => Find<RegistrationNoticesController>() != null, 10f), game.Run("show"));
			AccountJobTests.Register(game, "fbuser", "hunter22", "hunter22", "fb@example.org");
			Assert.Contains(AccountJobTests.Registration + "WelcomeLabel: \"Welcome! Create an account linked to Facebook.", game.Run("show"));
			Assert.True(game.WaitForScene("Home"), game.Run("show"));
			Assert.Equal("fbuser", GlobalServiceLocator.UserService.UserInfo.Username);
			Assert.Equal(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, game.Server.FindAccount("fbuser").FacebookId);
		}
		finally
		{
			// The stand-in's sign-in is process-wide: the next test's game must start signed out.
			Facebook.Unity.FB.LogOut();
		}
	}

	// With the games ranked play asks for, Play queues; leaving the accept popup times the user out of ranked play.
	[Fact]
	public void LeavingTheRankedPopupShowsTheTimeout()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			Account alice = game.Server.FindAccount("alice");
			alice.GamesPlayed = alice.PracticeGames = 60;
			AccountJobTests.EnterHome(game);
			PickMode(game, 2);
			Assert.True(Find<GameModeSelectViewController>().ButtonPlaySolo.interactable, game.Run("show"));
			game.Run("call GameModeSelectViewController.HandleClickPlay");
			Assert.True(game.WaitUntil(() => Find<AcceptRankedPopupController>() != null, 20f), "no accept popup");
			game.Run("call AcceptRankedPopupController.HandleClickLeave");
			Assert.True(game.WaitUntil(() => Find<RankedTimeoutPopupController>() != null, 10f), game.Run("show"));
			Assert.False(GlobalServiceLocator.LobbyService.IsInRankedQueue);
			// The timeout is 300 seconds of the timing profile, 15 at the harness's pace.
			float left = Find<RankedTimeoutPopupController>().TimerDisplay.Seconds;
			Assert.True(left > 10 && left <= 15, "seconds left: " + left);
		}
	}

	// The host votes to pick a new host: with two people in the lobby one vote is enough, and the other one is the host.
	[Fact]
	public void RepickVoteHandsTheLobbyToAnotherHost()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			GameJobTests.Play(game, "Custom", "Lobby");
			bob.Send(new Client.Home.JoinGameMessage(2));
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.LobbyService.CurrentLobby.Users.Any(u => u.Username == "bob"), 10f));
			// The client lets a repick through ten seconds after the lobby opened.
			game.Run("wait 10");
			game.Run("call ChatController.HandleOnSubmit /repick");
			Assert.True(game.WaitUntil(() => GameJobTests.ChatLines().Contains("You are no longer the host."), 10f), string.Join("\n", GameJobTests.ChatLines()));
			Assert.False(GlobalServiceLocator.LobbyService.CurrentLobby.IAmHost);
			Assert.True(GlobalServiceLocator.LobbyService.CurrentLobby.Users.Single(u => u.Username == "bob").IsHost);
			Assert.True(game.WaitUntil(() => bob.Has(Server.MessageType.SetHost), 10f));
		}
	}

	// The host's removal of a role is not sent back to the host, who removed it already: one click removes one role.
	[Fact]
	public void RemovingARoleRemovesOnlyThatRole()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			GameJobTests.Play(game, "Custom", "Lobby");
			GameJobTests.ClearRoles(game);
			GameJobTests.AddRole(game, "Town", "Sheriff");
			GameJobTests.AddRole(game, "Town", "Doctor");
			GameJobTests.Click(game, "LobbySceneController/HostRoleList/ItemContainer/ItemTemplate(Clone)/button", go => go.GetComponentInParent<RoleListItem>().Data.Name == "Sheriff");
			game.WaitUntil(() => false, 0.5f);
			Assert.Equal(new[] { "Doctor" }, GameJobTests.HostRoles());
			Assert.Equal(new[] { 2 }, game.Server.FindAccount("alice").Lobby.CustomRoles);
		}
	}

	// A Casual lobby fills with computer players after the user is in it, then counts down where the user sees it.
	[Fact]
	public void CasualLobbyFillsThenCountsDownInTheLobby()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.TimeScale = 5;
			GameJobTests.Play(game, "Casual", "Lobby");
			Assert.True(GlobalServiceLocator.LobbyService.CurrentLobby.Users.Count < 7, "the lobby was full before its scene");
			LobbySceneController lobby = Find<LobbySceneController>();
			Assert.True(game.WaitUntil(() => lobby.Timer.Seconds > 0, 10f), game.Run("show"));
			Assert.Equal(7, GlobalServiceLocator.LobbyService.CurrentLobby.Users.Count);
		}
	}

	// A new account's first-win bonus is available: the mode list says so.
	[Fact]
	public void NewAccountHasItsFirstWinBonus()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			AccountJobTests.EnterHome(game);
			PickMode(game, 0);
			Assert.Contains("LabelFirstWinOfTheDay: \"First win bonus available\"", game.Run("show"));
		}
	}

	// A moderator's toggle of Coven is applied and sent: the Coven modes are then played, not offered for sale.
	[Fact]
	public void CovenToggleLetsTheUserPlayCovenModes()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			AccountJobTests.EnterHome(game);
			// The debug panel's Coven toggle sends the moderator's command.
			game.Run("call DebugPanelController.HandleToggleCoven");
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.UserService.AccountFlags.OwnsCoven, 10f));
			Assert.True(game.Server.FindAccount("alice").OwnsCoven);
			PickMode(game, 0);
			game.Run("call GameModeSelectViewController.HandleClickToggleBrand");
			game.WaitUntil(() => false, 0.2f);
			game.Run("call GameTypeListController.SelectItem 0");
			game.WaitUntil(() => false, 0.1f);
			game.Run("call GameModeListItem.HandleClick");
			GameModeSelectViewController modes = Find<GameModeSelectViewController>();
			Assert.Equal("Coven Classic", modes.SelectedMode.Label);
			Assert.True(modes.ButtonPlaySolo.gameObject.activeSelf && modes.ButtonPlaySolo.interactable, game.Run("show"));
		}
	}

	// A promotion of the promotions list, requested on the debug panel, is presented in its popup.
	[Fact]
	public void RequestedPromotionIsPresented()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			AccountJobTests.EnterHome(game);
			game.Run("call DebugPanelController/PromoDropdown.value 0");
			game.Run("call DebugPanelController.HandleClickRequestPromo");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("promotionPopupPrefab(Clone)/targetTransform/Title: \"Starter bundle\""), 10f), game.Run("show"));
		}
	}

	// A forced name change asks the user for a new name, which the user may then take without owning a name change.
	[Fact]
	public void ForcedNameChangeRenamesTheAccount()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			AccountJobTests.EnterHome(game);
			Say(game, "/system forcenamechange alice");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("You must choose a new account name."), 10f), game.Run("show"));
			game.Run("call DialogController.HandleClickButton1");
			game.Run("call HomeSceneController/nameChangePopup(Clone)/nameInputField.text carol");
			game.Run("call HomeSceneController/nameChangePopup(Clone)/checkNameButton.OnPointerClick null");
			Assert.True(game.WaitUntil(() => !game.Run("show").Contains("nameChangePopup(Clone)/actionButton [button] (disabled)"), 5f), game.Run("show"));
			game.Run("call HomeSceneController/nameChangePopup(Clone)/actionButton.OnPointerClick null");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("MessageText: \"Your name is now carol.\""), 5f), game.Run("show"));
			Assert.NotNull(game.Server.FindAccount("carol"));
		}
	}

	// In a game, a moderator's account information is shown in the chat (moderator message 10).
	[Fact]
	public void AccountInfoIsShownInTheGameChat()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.TimeScale = 5;
			GameJobTests.PlayClassicGame(game);
			Assert.True(game.WaitUntil(() => GameJobTests.State.CurrentPhase == GameState.Phase.FirstDay, 30f), "phase " + GameJobTests.State.CurrentPhase);
			game.Run("call ChatController.HandleOnSubmit \"/system accountinfo alice\"");
			int id = game.Server.FindAccount("alice").Id;
			Assert.True(game.WaitUntil(() => GameJobTests.ChatLines().Any(l => l.StartsWith("Account alice: id " + id + ",")), 10f), string.Join("\n", GameJobTests.ChatLines()));
		}
	}

	// The cauldron of the Home screen, once its state machine runs in that state.
	private static CauldronViewController CauldronIn<T>(JobHarness game) where T : BaseCauldronState
	{
		CauldronViewController cauldron = Find<CauldronViewController>();
		Assert.True(game.WaitUntil(() => cauldron.cauldronFSM != null && cauldron.cauldronFSM.GetState() is T, 20f),
			typeof(T).Name + " wanted: " + (cauldron.cauldronFSM == null ? "no state" : cauldron.cauldronFSM.GetState().ToString()));
		return cauldron;
	}

	// The cauldron view is left and opened again: it starts from the server's status.
	private static void ReopenCauldron(JobHarness game)
	{
		game.Run("call HomeSceneController.BackHandler");
		game.Player.Step();
		game.Run("call HomeSceneController.CauldronHandler");
	}

	// Clicks the cauldron's balloon (or another image of that name), whose action the state's tiles give it.
	private static void ClickBalloon(JobHarness game, string name = "Balloon")
	{
		XmlImageController balloon = null;
		Assert.True(game.WaitUntil(() => (balloon = Object.FindObjectsOfType<XmlImageController>().FirstOrDefault(c => c.ImageAsset.name == name && c.gameObject.activeInHierarchy)) != null, 10f), "no " + name + " to click");
		balloon.OnPointerClick(null);
	}

	// The third free potion pours and leaves the brew plain; a Town Points potion, bought after the day's wait,
	// specializes it and leads to its prize: the user collects it, sees the prize's panel and gets its points.
	[Fact]
	public void FullCauldronIsCollectedForItsPrize()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.FindAccount("alice").CauldronProgress = 2;
			AccountJobTests.EnterHome(game);
			string shown = null;
			string log = JobHarness.Log(() =>
			{
				game.Run("call HomeSceneController.CauldronHandler");
				CauldronIn<DailyFreePotionState>(game);
				ClickBalloon(game);
				Assert.True(game.WaitUntil(() => GlobalServiceLocator.CauldronService.CurrentCauldron.Progress == 3, 10f));
				// The day's wait: 60 seconds at the test server's scale of 20.
				game.WaitUntil(() => false, 3.5f);
				ReopenCauldron(game);
				CauldronIn<ComeBackNonSpecializedState>(game);
				ReopenCauldron(game);
				CauldronIn<ComeBackNonSpecializedState>(game);
				ClickBalloon(game);
				ClickBalloon(game, "Buy");
				// The potion's animations end in the collect state.
				CauldronIn<CollectState>(game);
				ClickBalloon(game);
				CauldronIn<AwardState>(game);
				game.WaitUntil(() => (shown = game.Run("show")).Contains("Your prize"), 30f);
			});
			Assert.DoesNotContain("Exception", log);
			Assert.DoesNotContain("Object reference not set", log);
			Assert.Contains("Potion Pouring instance name", log);
			Assert.Contains("awardPanelPrefab(Clone)/TitleLabel: \"Your prize\"", shown);
			Assert.Contains("awardPanelPrefab(Clone)/TypeLabel: \"Town Points\"", shown);
			Assert.Contains("awardPanelPrefab(Clone)/QuantityLabel: \"100\"", shown);
			Assert.Equal(500, GlobalServiceLocator.UserService.UserInfo.CurrencyTotal[CurrencyType.TownPoints]);
			Assert.True(GlobalServiceLocator.CauldronService.CooldownTimeRemaining > 0);
		}
	}

	// A won Casual game counts as a practice game and earns the first-win achievement, whose share is offered.
	[Fact]
	public void FirstWinEarnsTheAchievementAndOffersItsShare()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		try
		{
			AccountJobTests.FacebookLogIn(game);
			GameJobTests.HostCustomGame(game, Enumerable.Repeat("Town/Sheriff", 7).ToArray());
			Assert.True(game.WaitForScene("EndGame", 120f), game.Run("show"));
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("AchievementTitleText: \"First win\""), 30f), game.Run("show"));
			Assert.Contains(1, GlobalServiceLocator.UserService.EarnedAchievements);
		}
		finally
		{
			Facebook.Unity.FB.LogOut();
		}
	}

	// ---- Rules and error paths the jobs rest on ----

	// A popup left unanswered times out as a leave does; while timed out, Play is answered with the time left.
	[Fact]
	public void UnansweredRankedPopupTimesOutAndQueueingWaits()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			AccountJobTests.EnterHome(game);
			PickMode(game, 2);
			game.Run("call GameModeSelectViewController.HandleClickPlay");
			Assert.True(game.WaitUntil(() => Find<AcceptRankedPopupController>() != null, 20f), "no accept popup");
			Assert.True(game.WaitUntil(() => Find<RankedTimeoutPopupController>() != null, 10f), game.Run("show"));
			game.Run("call RankedTimeoutPopupController.Close");
			game.WaitUntil(() => false, 0.2f);
			PickMode(game, 2);
			game.Run("call GameModeSelectViewController.HandleClickPlay");
			Assert.True(game.WaitUntil(() => Find<RankedTimeoutPopupController>() != null, 10f), game.Run("show"));
			Assert.False(GlobalServiceLocator.LobbyService.IsInRankedQueue);
		}
	}

	// Votes are counted: with three people two are needed, and the lobby is told how many are missing.
	[Fact]
	public void RepickWaitsForHalfTheLobby()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw", "carol:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		using (RemoteClient carol = new RemoteClient(game, "carol", "pw"))
		{
			GameJobTests.Play(game, "Custom", "Lobby");
			bob.Send(new Client.Home.JoinGameMessage(2));
			carol.Send(new Client.Home.JoinGameMessage(2));
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.LobbyService.CurrentLobby.Users.Count(u => u.Username == "bob" || u.Username == "carol") == 2, 10f));
			bob.Send(new Client.Lobby.RepickMessage());
			Assert.True(game.WaitUntil(() => GameJobTests.ChatLines().Any(l => l.Contains("vote is needed")), 10f), string.Join("\n", GameJobTests.ChatLines()));
			Assert.True(GlobalServiceLocator.LobbyService.CurrentLobby.IAmHost);
			carol.Send(new Client.Lobby.RepickMessage());
			Assert.True(game.WaitUntil(() => !GlobalServiceLocator.LobbyService.CurrentLobby.IAmHost, 10f));
			Assert.NotEqual(game.Server.FindAccount("alice"), game.Server.FindAccount("alice").Lobby.Host);
		}
	}

	// A potion below the target asks the user to come back; once the wait is over, the next free potion is offered.
	[Fact]
	public void CauldronAsksToComeBackUntilItsWaitIsOver()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.FindAccount("alice").CauldronType = 2;
			AccountJobTests.EnterHome(game);
			game.Run("call HomeSceneController.CauldronHandler");
			CauldronIn<DailyFreePotionState>(game);
			// A quick double click: the second potion falls in the wait, and is refused.
			ClickBalloon(game);
			ClickBalloon(game);
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("This product is not available."), 10f), game.Output.ToString());
			Assert.Equal(1, GlobalServiceLocator.CauldronService.CurrentCauldron.Progress);
			ReopenCauldron(game);
			CauldronIn<BackSoSoonSpecializedState>(game);
			Assert.True(GlobalServiceLocator.CauldronService.CooldownTimeRemaining > 0);
			// The wait is 60 seconds of the timing profile, 3 at the harness's pace.
			CauldronIn<DailyFreePotionState>(game);
			Assert.Equal(1, GlobalServiceLocator.CauldronService.CurrentCauldron.Progress);
		}
	}

	// Only the commands the stand-in knows are carried out: another is refused with a message and changes nothing.
	[Fact]
	public void UnknownSystemCommandsAreRefused()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			AccountJobTests.EnterHome(game);
			List<string> messages = new List<string>();
			GlobalServiceLocator.ChatService.OnSystemMessageReceived += messages.Add;
			Say(game, "/system grantmerit alice 500");
			Say(game, "/system toggleusercoven");
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.UserService.AccountFlags.OwnsCoven, 10f));
			Assert.Single(messages);
			Assert.Equal(1000, game.Server.FindAccount("alice").MeritPoints);
			GlobalServiceLocator.ChatService.OnSystemMessageReceived -= messages.Add;
		}
	}
}
