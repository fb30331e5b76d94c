// Jobs of the role wheel and of the role menus whose replies come from the stand-in server, played from the game's start.
using System.Collections.Generic;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;
using SM = Server.MessageType;

public class RoleMenuJobTests
{
	private static GameState State { get { return GlobalServiceLocator.GameService.ActiveGameState; } }

	// The server's players of alice's game (the stand-in keeps them to itself); lock the server's Sync to change them.
	internal static List<StandInServer.Player> Players(JobHarness game)
	{
		Game played = game.Server.FindAccount("alice").Game;
		return (List<StandInServer.Player>)typeof(Game).GetField("players_", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(played);
	}

	// Hosts the default custom game (six Sheriffs and a Consigliere) and, while names are picked, deals alice that role.
	private static void PlayAs(JobHarness game, string role)
	{
		game.Server.TimeScale = 5;
		GameJobTests.HostCustomGame(game);
		Assert.True(game.WaitForScene("Game"), "the custom game did not start");
		GameJobTests.FillGameScene();
		Deal(game, "alice", role);
	}

	// Hosts a custom game of alice, bob (a remote client) and six computer players: seven Sheriffs and a Consigliere.
	private static void PlayWith(JobHarness game, RemoteClient bob, string role)
	{
		game.Server.TimeScale = 5;
		GameJobTests.Play(game, "Custom", "Lobby");
		bob.Send(new Client.Home.JoinGameMessage(2));
		Assert.True(game.WaitUntil(() => GlobalServiceLocator.LobbyService.CurrentLobby.Users.Count == 8, 10f), "bob did not join");
		for (int i = 0; i < 7; i++)
		{
			GameJobTests.AddRole(game, "Town", "Sheriff");
		}
		GameJobTests.AddRole(game, "Mafia", "Consigliere");
		// The start button fades through its canvas group, as the scene gives it one.
		Object.FindObjectOfType<LobbySceneController>().StartGameButton.gameObject.AddComponent<CanvasGroup>();
		game.Run("call LobbySceneController.HandleClickStartGame");
		Assert.True(game.WaitForScene("Game"), "the custom game did not start");
		GameJobTests.FillGameScene();
		Deal(game, "alice", role);
		Deal(game, "bob", "Sheriff");
	}

	// The seat of that account in the server's game.
	private static int Seat(JobHarness game, string account)
	{
		lock (game.Server.Sync)
		{
			return Players(game).First(x => x.Account != null && x.Account.Name == account).Position;
		}
	}

	// Gives the player of that account the role of that name, and its side.
	private static void Deal(JobHarness game, string account, string role)
	{
		lock (game.Server.Sync)
		{
			StandInServer.Player p = Players(game)[Seat(game, account)];
			p.Role = game.Server.Rules.Roles.Values.First(r => r.Name == role);
			p.Team = game.Server.Rules.Team(p.Role);
		}
	}

	// A list of the menu's prefab, with the row template that the prefab holds.
	private static TList GiveList<TList, TItem>(Component menu, string name) where TList : Component where TItem : Component
	{
		GameObject list = new GameObject(name);
		list.transform.SetParent(menu.transform, false);
		GameObject row = new GameObject("ItemTemplate");
		row.SetActive(false);
		row.transform.SetParent(list.transform, false);
		row.AddComponent<TItem>();
		TList controller = list.AddComponent<TList>();
		typeof(TList).GetField("ItemTemplate").SetValue(controller, row);
		return controller;
	}

	// A two-target menu (Necromancer, Coven Leader): a drawer with the list of second targets.
	private static void GiveSecondTargetMenu<T>(string name) where T : SecondaryTargetController
	{
		T menu = RoleJobTests.GiveAuxMenu<T>(name);
		menu.gameObject.AddComponent<Drawer>();
		menu.ListController = GiveList<SecondaryTargetListController, SecondaryTargetListItem>(menu, "ListController");
	}

	// Picks the second target in the open two-target menu and confirms.
	private static void ConfirmSecondTarget(Player second)
	{
		SecondaryTargetController menu = Object.FindObjectOfType<SecondaryTargetController>();
		int row = menu.ListController.GetListData().IndexOf(second);
		Assert.True(row >= 0, "not in the list: " + second.Name);
		menu.ListController.SelectItem(row);
		RoleJobTests.LabelTargetRows();
		menu.HandleConfirm();
	}

	// The role the server dealt that player.
	private static string DealtRole(JobHarness game, Player player)
	{
		lock (game.Server.Sync)
		{
			return Players(game)[player.Position].Role.Name;
		}
	}

	// Whether the chat shows, within that time, a line that ends so.
	private static bool Told(JobHarness game, string end, float seconds = 30f)
	{
		return game.WaitUntil(() => GameJobTests.ChatLines().Any(l => l.EndsWith(end)), seconds);
	}

	// The role reveal lists each role's lots: six Sheriffs and a Consigliere on seven seats.
	[Fact]
	public void RoleRevealShowsTheLotsOfEachRole()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			GameJobTests.HostCustomGame(game);
			Assert.True(game.WaitForScene("Game"), "the custom game did not start");
			GameJobTests.FillGameScene();
			Assert.True(game.WaitUntil(() => State.Me != null && State.Me.CurrentRole != null, 20f), "no role");
			string rows = "GameSceneUIController/RoleRevealPanel/RoleLotEntryContainer/RoleLotEntryPrefab(Clone)/";
			string shown = game.Run("show");
			Assert.Contains(rows + "RoleNameLabel: \"Sheriff\"\n" + rows + "OddsLabel: \"86%\"\n" + rows + "LotsLabel: \"60 / 70\"", shown);
			Assert.Contains(rows + "RoleNameLabel: \"Consigliere\"\n" + rows + "OddsLabel: \"14%\"\n" + rows + "LotsLabel: \"10 / 70\"", shown);
		}
	}

	// The hypnotist picks a player and a message; the next morning that player is told the message chosen.
	[Fact]
	public void HypnotistsMessageIsToldToTheTarget()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			PlayWith(game, bob, "Hypnotist");
			HypnotistAuxAbilityMenuController prefab = RoleJobTests.GiveAuxMenu<HypnotistAuxAbilityMenuController>("Hypnotist");
			// The messages offered are string table ids, as the prefab's inspector lists them.
			prefab.Choices = new[] { 1, 3 };
			prefab.ChoiceContainer = GiveList<HypnotistChoiceListController, HypnotistChoiceListItem>(prefab, "ChoiceContainer");
			prefab.ChoiceContainer.ItemTemplate.AddComponent<UnityEngine.UI.Image>();
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			Player target = State.Players[Seat(game, "bob")];
			RoleJobTests.LabelTargetRows();
			GameJobTests.Press(GameJobTests.PanelOf(target.Position).HandleToggleAbilityAction);
			HypnotistAuxAbilityMenuController menu = null;
			Assert.True(game.WaitUntil(() => (menu = Object.FindObjectOfType<HypnotistAuxAbilityMenuController>()) != null && menu.ChoiceContainer.Count == 2, 5f), "no choices");
			menu.ChoiceContainer.SelectItem(1);
			menu.HandleOkay();
			Assert.True(game.WaitUntil(() => bob.Has(SM.StringTableMessage), 30f), "bob was told nothing");
			Assert.Equal(3, bob.Get<Server.StringTableMessage>(SM.StringTableMessage).StringTableId);
		}
	}

	// The transporter swaps itself with another player: the attack meant for that player lands on the transporter,
	// and both are told they were moved. (The menu's second target goes through the game service as its confirm
	// does: the engine stand-in starts the menu's copy when it is made, before a first target, and the menu then
	// closes itself.)
	[Fact]
	public void TransporterSwapsItsTargetsForTheNight()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayAs(game, "Transporter");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			Player other = GameJobTests.Other();
			// A Serial Killer goes after the other player tonight.
			lock (game.Server.Sync)
			{
				StandInServer.Player killer = Players(game).First(p => p.IsBot && p.Position != other.Position && p.Role.Name == "Sheriff");
				killer.Role = game.Server.Rules.Roles.Values.First(r => r.Name == "Serial Killer");
				killer.Target1 = other.Position;
			}
			RoleJobTests.LabelTargetRows();
			GameJobTests.Press(GameJobTests.PanelOf(State.Me.Position).HandleToggleAbilityAction);
			RoleJobTests.LabelTargetRows();
			GameJobTests.Press(() => GlobalServiceLocator.GameService.TargetPosition(2, other.Position));
			Assert.True(Told(game, "You were moved to another place."), string.Join("\n", GameJobTests.ChatLines()));
			Assert.True(game.WaitUntil(() => !State.Me.IsAlive, 30f), "the transporter lives");
			Assert.True(other.IsAlive);
		}
	}

	// The necromancer raises a body to act on a second target: a Sheriff's body checks that player for it, and the
	// body is used up.
	[Fact]
	public void NecromancerUsesABodyOnItsSecondTarget()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayAs(game, "Necromancer");
			GiveSecondTargetMenu<NecromancerAbilityMenuController>("Necromancer");
			// A Sheriff is lynched on the second day: the next night has a body.
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Voting, 60f), "phase " + State.CurrentPhase);
			Player body = State.Players.First(p => p != State.Me && p.CurrentRole == null && p.IsAlive && DealtRole(game, p) == "Sheriff");
			GameJobTests.Press(GameJobTests.PanelOf(body.Position).HandleToggleVoteAction);
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Judgement, 20f), "phase " + State.CurrentPhase);
			game.Run("call GameSceneUIController.HandleGuiltySelected");
			Assert.True(game.WaitUntil(() => !body.IsAlive && State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			Player second = GameJobTests.Other();
			RoleJobTests.LabelTargetRows();
			GameJobTests.Press(GameJobTests.PanelOf(body.Position).HandleToggleAbilityAction);
			ConfirmSecondTarget(second);
			Assert.True(Told(game, second.Name + " is a " + DealtRole(game, second) + "."), string.Join("\n", GameJobTests.ChatLines()));
			Assert.True(body.Tags.IsSet(PlayerTag.Rotten));
		}
	}

	// The coven leader turns a player's ability onto a second target, and learns that player's role.
	[Fact]
	public void CovenLeaderControlsAPlayer()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayAs(game, "Coven Leader");
			GiveSecondTargetMenu<CovenLeaderAbilityMenuController>("CovenLeader");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			Player controlled = GameJobTests.Other();
			Player second = State.Players.First(p => p != State.Me && p != controlled && p.IsAlive);
			RoleJobTests.LabelTargetRows();
			GameJobTests.Press(GameJobTests.PanelOf(controlled.Position).HandleToggleAbilityAction);
			ConfirmSecondTarget(second);
			Assert.True(Told(game, controlled.Name + " is a " + DealtRole(game, controlled) + "."), string.Join("\n", GameJobTests.ChatLines()));
			lock (game.Server.Sync)
			{
				Assert.Equal(second.Position, Players(game)[controlled.Position].Target1);
			}
		}
	}

	// A taunt the user owns plays on the player chosen, for everyone, and is used up.
	[Fact]
	public void TauntPlaysOnThePlayerAndIsUsedUp()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.FindAccount("alice").Add(25, 0, 1);
			PlayAs(game, "Sheriff");
			GameSceneUIController ui = Object.FindObjectOfType<GameSceneUIController>();
			// The menu's list, as the scene holds it; the menu's start listens to it.
			ui.TauntMenu.TauntList = GiveList<TauntMenuListController, TauntMenuListItemController>(ui.TauntMenu, "TauntList");
			ui.TauntMenu.Start();
			// Taunts are for the day's discussion.
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Discussion, 60f), "phase " + State.CurrentPhase);
			Player target = GameJobTests.Other();
			GameJobTests.Press(GameJobTests.PanelOf(target.Position).HandleClickTauntAction);
			Assert.Equal(1, ui.TauntMenu.TauntList.Count);
			ui.TauntMenu.TauntList.SelectItem(0);
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.UserService.Inventory.GetOwnedCountOfItem(UserItemType.Taunt, 0) == 0, 10f), "the taunt was not used up");
			Assert.NotNull(GameObject.Find("Taunts/Wave"));
			Assert.False(game.Server.FindAccount("alice").Owns(25, 0));
		}
	}
}
