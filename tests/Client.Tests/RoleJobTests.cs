// Jobs of the special roles (pirate duel, the roles' extra menus, night results, report), played from the game's start against the stand-in server.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using SM = Server.MessageType;

public class RoleJobTests
{
	private static GameState State { get { return GlobalServiceLocator.GameService.ActiveGameState; } }

	// Hosts a custom game of seven of that role ("Category/Role") and waits for its Game scene. The game runs at a
	// pace that leaves a phase long enough to press through a menu.
	private static void PlayAs(JobHarness game, string role)
	{
		game.Server.TimeScale = 5;
		GameJobTests.HostCustomGame(game, Enumerable.Repeat(role, 7).ToArray());
		Assert.True(game.WaitForScene("Game"), "the custom game did not start");
	}

	// A private field of alice's game on the server (the stand-in keeps its state to itself).
	private static T GameField<T>(JobHarness game, string name)
	{
		StandInServer.Game played = game.Server.FindAccount("alice").Game;
		return (T)typeof(StandInServer.Game).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(played);
	}

	// The server's players of alice's game; lock the server's Sync to change them.
	internal static List<StandInServer.Player> Players(JobHarness game)
	{
		return GameField<List<StandInServer.Player>>(game, "players_");
	}

	// The seat of that account in the server's game.
	internal static int Seat(JobHarness game, string account)
	{
		lock (game.Server.Sync)
		{
			return Players(game).First(x => x.Account != null && x.Account.Name == account).Position;
		}
	}

	// Has the server deal the player of that account the role of that name (one that the classic catalog lacks,
	// or that a role list holds once), and its side; the role takes the dealt one's place in the game's role list.
	private static void Deal(JobHarness game, string account, string role)
	{
		lock (game.Server.Sync)
		{
			StandInServer.Player p = Players(game)[Seat(game, account)];
			List<int> roles = GameField<List<int>>(game, "roleList_");
			int dealt = roles.IndexOf(p.Role.Id);
			p.Role = game.Server.Rules.Roles.Values.First(r => r.Name == role);
			roles[dealt] = p.Role.Id;
			p.Team = game.Server.Rules.Team(p.Role);
		}
	}

	// Hosts the default custom game and, while names are picked, deals alice that role (at the pace above).
	private static void PlayDealt(JobHarness game, string role)
	{
		game.Server.TimeScale = 5;
		GameJobTests.HostCustomGame(game);
		Assert.True(game.WaitForScene("Game"), "the custom game did not start");
		Deal(game, "alice", role);
	}

	// Hosts a custom game of alice, bob (a remote client) and six computer players: seven Sheriffs and a Consigliere;
	// alice is dealt that role.
	private static void PlayWith(JobHarness game, RemoteClient bob, string role)
	{
		game.Server.TimeScale = 5;
		GameJobTests.HostCustomGameWith(game, bob, Enumerable.Repeat("Town/Sheriff", 7).Append("Mafia/Consigliere").ToArray());
		Deal(game, "alice", role);
		Deal(game, "bob", "Sheriff");
	}

	// The role the server dealt that player.
	internal static string DealtRole(JobHarness game, Player player)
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

	// Counts the messages of that kind that the server receives from now on.
	internal static System.Func<int> Received(JobHarness game, string message)
	{
		int count = 0;
		game.Server.Logger = line => { if (line.StartsWith("in alice " + message)) Interlocked.Increment(ref count); };
		return () => count;
	}

	// Alice picks that player on the target list (by night), and the role's menu opens with these rows.
	private static void OpenMenu(JobHarness game, Player player, string rows)
	{
		GameJobTests.Press(game, player, "AbilityButton");
		Assert.True(game.WaitUntil(() => game.Run("show").Contains(rows), 5f), "no menu rows: " + game.Output);
		game.WaitUntil(() => false, 0.1f);
	}

	// Picks the first target on the target list, then the second in the two-target menu of that name (a drawer).
	private static void PickSecondTarget(JobHarness game, string menu, Player first, Player second)
	{
		string rows = "GameSceneUIController/" + menu + "(Clone)/ListController/ItemContainer/ItemTemplate(Clone)/button";
		OpenMenu(game, first, rows);
		GameJobTests.Click(game, rows, go => go.GetComponentInParent<SecondaryTargetListItem>().Data == second);
	}

	private static string Text(GameObject row)
	{
		return row.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text;
	}

	// The pirate picks a player by day; at night the attack menu opens, and the weapon chosen is told in the chat.
	[Fact]
	public void PirateDuelTellsTheWeaponChosen()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayAs(game, "Neutral/Pirate");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.FirstDay, 30f), "phase " + State.CurrentPhase);
			Player target = GameJobTests.Other();
			GameJobTests.Press(game, target, "AbilityButton");
			Assert.True(game.WaitUntil(() => Object.FindObjectOfType<PirateMenuController>() != null, 60f), "no duel menu");
			Assert.Contains("PirateAttackPrefab(Clone)/Scimitar [button]", game.Run("show"));
			Assert.Equal("", game.Run("call GameSceneUIController/PirateAttackPrefab(Clone)/Scimitar.OnPointerClick null"));
			Assert.Equal("", game.Run("call GameSceneUIController/PirateAttackPrefab(Clone)/Confirm.OnPointerClick null"));
			Assert.Contains(GameJobTests.ChatLines(), l => l.StartsWith("You will duel ") && l.Contains(target.Name) && l.EndsWith(" with the scimitar."));
			Assert.True(game.WaitUntil(() => GameJobTests.ChatLines().Any(l => l.Contains("the duel")), 60f), string.Join("\n", GameJobTests.ChatLines()));
		}
	}

	// The Jailor's note keeps the execution reason picked on it; closed before one is picked, it keeps none.
	[Fact]
	public void JailorNoteKeepsThePickedReasonOnly()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayDealt(game, "Jailor");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.FirstDay, 60f), "phase " + State.CurrentPhase);
			string note = "GameSceneUIController/JailorDeathNote(Clone)/";
			game.Run("call GameSceneUIController.HandleClickDeathNote");
			Assert.Contains(note + "ReasonToggles0 [toggle off]", game.Run("show"));
			game.Run("call " + note + "CloseButton.OnPointerClick null");
			Assert.Equal("", State.Me.MurderNote);
			game.Run("call GameSceneUIController.HandleClickDeathNote");
			game.Run("call " + note + "ReasonToggles1.isOn true");
			game.Run("call " + note + "CloseButton.OnPointerClick null");
			Assert.Equal("1", State.Me.MurderNote);
		}
	}

	// A player reported from the target list is reported once: a second report is refused with a notice.
	[Fact]
	public void ReportedPlayerIsNotReportedTwice()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayAs(game, "Town/Sheriff");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.FirstDay, 30f), "phase " + State.CurrentPhase);
			Player target = GameJobTests.Other();
			GameJobTests.Press(game, target, "ReportButton");
			Assert.True(game.WaitUntil(() => Object.FindObjectOfType<ReportPlayerController>() != null, 5f), "no report form");
			game.WaitUntil(() => false, 0.2f);
			game.Run("call GameSceneUIController/ReportPlayerPrefab(Clone)/DetailsInput.text \"spams the chat\"");
			game.Run("call GameSceneUIController/ReportPlayerPrefab(Clone)/SubmitButton.OnPointerClick null");
			Assert.True(GlobalServiceLocator.GameService.IsPlayerAlreadyReported(target.Position));
			// The server keeps the report for the game.
			Assert.True(game.WaitUntil(() => game.Server.FindAccount("alice").Game.Reports.Any(r => r.Position == target.Position && r.Description == "spams the chat"), 5f));
			GameJobTests.Press(game, target, "ReportButton");
			Assert.Contains("You already reported " + target.Name + ".", game.Run("show"));
		}
	}

	// The forger picks a player at night; the will written in the forger's menu is kept as the forged will, and
	// when the forger's side kills that player that night, the forged will is the one found.
	[Fact]
	public void ForgerKeepsTheForgedWillAndItIsFoundAtTheKill()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayDealt(game, "Forger");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			Player target = State.Players.First(p => p != State.Me && DealtRole(game, p) == "Sheriff");
			GameJobTests.Press(game, target, "AbilityButton");
			game.Run("call GameSceneUIController/ForgerMenu(Clone)/ForgedWillInput.text \"I was the Sheriff.\"");
			game.Run("call GameSceneUIController/ForgerMenu(Clone)/CloseButton.OnPointerClick null");
			Assert.Equal("I was the Sheriff.", State.ForgedWill);
			// Another player of the Mafia attacks the target tonight.
			lock (game.Server.Sync)
			{
				StandInServer.Player mafioso = Players(game).First(p => p.IsBot && p.Position != target.Position);
				mafioso.Role = game.Server.Rules.Roles.Values.First(r => r.Name == "Mafioso");
				mafioso.Team = 2;
				mafioso.Target1 = target.Position;
			}
			Assert.True(game.WaitUntil(() => !target.IsAlive && target.LastWill == "I was the Sheriff.", 60f), "will: " + target.LastWill);
		}
	}

	// A faction role's target rows offer its ability on the other sides' rows only: a Hypnotist's fellow Mafia get none.
	[Fact]
	public void FactionRoleOffersNoAbilityOnItsOwnSide()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.TimeScale = 5;
			GameJobTests.HostCustomGame(game, Enumerable.Repeat("Mafia/Hypnotist", 5).Concat(Enumerable.Repeat("Town/Sheriff", 2)).ToArray());
			Assert.True(game.WaitForScene("Game"), "the custom game did not start");
			Deal(game, "alice", "Hypnotist");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			List<int> foes = State.Players.Where(p => p != State.Me && DealtRole(game, p) == "Sheriff").Select(p => p.Position).ToList();
			System.Func<List<int>> offered = () => UnityEngine.Internal.Engine.AllSceneObjects(false).Where(go => go.activeInHierarchy && go.name == "AbilityButton")
				.Select(go => go.GetComponentInParent<TargetMenuItemController>()).Where(row => row != null).Select(row => row.Data.Player.Position).OrderBy(p => p).ToList();
			Assert.True(game.WaitUntil(() => offered().Count > 0, 10f), game.Run("show"));
			Assert.Equal(foes, offered());
		}
	}

	// The transporter picks itself, then in its menu the player to swap with: the attack meant for that player lands
	// on the transporter, and both are told they were moved.
	[Fact]
	public void TransporterSwapsItsTargetsForTheNight()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayDealt(game, "Transporter");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			Player other = GameJobTests.Other();
			// A Serial Killer goes after the other player tonight.
			lock (game.Server.Sync)
			{
				StandInServer.Player killer = Players(game).First(p => p.IsBot && p.Position != other.Position && p.Role.Name == "Sheriff");
				killer.Role = game.Server.Rules.Roles.Values.First(r => r.Name == "Serial Killer");
				killer.Target1 = other.Position;
			}
			string rows = "GameSceneUIController/TransporterMenu(Clone)/PlayerButtonContainer/PlayerButtonPrefab(Clone)";
			OpenMenu(game, State.Me, rows);
			GameJobTests.Click(game, rows, go => Text(go) == other.Name);
			game.Run("call TransporterAbilityMenuController.HandleConfirmClicked");
			Assert.True(Told(game, "You were moved to another place."), string.Join("\n", GameJobTests.ChatLines()));
			Assert.True(game.WaitUntil(() => !State.Me.IsAlive, 30f), "the transporter lives");
			Assert.True(other.IsAlive);
		}
	}

	// The hypnotist picks a player and, in its menu, a message; the next morning that player is told the message.
	[Fact]
	public void HypnotistsMessageIsToldToTheTarget()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		using (RemoteClient bob = new RemoteClient(game, "bob", "pw"))
		{
			PlayWith(game, bob, "Hypnotist");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			string rows = "GameSceneUIController/HypnotistMenu(Clone)/ChoiceContainer/ItemContainer/ItemTemplate(Clone)/ActivationButton";
			OpenMenu(game, State.Players[Seat(game, "bob")], rows);
			GameJobTests.Click(game, rows, go => go.GetComponentInParent<HypnotistChoiceListItem>().ChoiceDescriptionLabel.text == "You were moved to another place.");
			game.Run("call HypnotistAuxAbilityMenuController.HandleOkay");
			Assert.True(game.WaitUntil(() => bob.Has(SM.StringTableMessage), 30f), "bob was told nothing");
			Assert.Equal(4, bob.Get<Server.StringTableMessage>(SM.StringTableMessage).StringTableId);
		}
	}

	// The coven leader picks a player to control and, in its menu (a drawer), the player to turn it onto; the
	// controlled player's ability lands there, and the coven leader learns that player's role.
	[Fact]
	public void CovenLeaderControlsAPlayer()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayDealt(game, "Coven Leader");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			Player controlled = GameJobTests.Other();
			Player second = State.Players.First(p => p != State.Me && p != controlled && p.IsAlive);
			PickSecondTarget(game, "CovenLeaderMenu", controlled, second);
			game.Run("call GameSceneUIController/CovenLeaderMenu(Clone)/ConfirmButton.OnPointerClick null");
			Assert.True(Told(game, controlled.Name + " is a " + DealtRole(game, controlled) + "."), string.Join("\n", GameJobTests.ChatLines()));
			lock (game.Server.Sync)
			{
				Assert.Equal(second.Position, Players(game)[controlled.Position].Target1);
			}
		}
	}

	// The necromancer picks a body and, in its menu, the player it acts on: a Sheriff's body checks that player for
	// it, and the body is used up.
	[Fact]
	public void NecromancerUsesABodyOnItsSecondTarget()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayDealt(game, "Necromancer");
			// A Sheriff is lynched on the second day: the next night has a body.
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Voting, 60f), "phase " + State.CurrentPhase);
			Player body = State.Players.First(p => p != State.Me && p.IsAlive && DealtRole(game, p) == "Sheriff");
			GameJobTests.Press(game, body, "VoteButton");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Judgement, 20f), "phase " + State.CurrentPhase);
			game.Run("call GameSceneUIController.HandleGuiltySelected");
			Assert.True(game.WaitUntil(() => !body.IsAlive && State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			Player second = GameJobTests.Other();
			PickSecondTarget(game, "NecromancerMenu", body, second);
			game.Run("call GameSceneUIController/NecromancerMenu(Clone)/ConfirmButton.OnPointerClick null");
			Assert.True(Told(game, second.Name + " is a " + DealtRole(game, second) + "."), string.Join("\n", GameJobTests.ChatLines()));
			Assert.True(body.Tags.IsSet(PlayerTag.Rotten));
		}
	}

	// The role reveal lists each role's lots: six Sheriffs and a Consigliere on seven seats.
	[Fact]
	public void RoleRevealShowsTheLotsOfEachRole()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			GameJobTests.HostCustomGame(game);
			Assert.True(game.WaitForScene("Game"), "the custom game did not start");
			string rows = "GameSceneUIController/RoleRevealPanel/RoleLotEntryContainer/RoleLotEntryPrefab(Clone)/";
			Assert.True(game.WaitUntil(() => game.Run("show").Contains(rows + "RoleNameLabel: \"Consigliere\""), 20f), "no lots: " + game.Output);
			string shown = game.Output.ToString();
			Assert.Contains(rows + "RoleNameLabel: \"Sheriff\"\n" + rows + "OddsLabel: \"86%\"\n" + rows + "LotsLabel: \"60 / 70\"", shown);
			Assert.Contains(rows + "RoleNameLabel: \"Consigliere\"\n" + rows + "OddsLabel: \"14%\"\n" + rows + "LotsLabel: \"10 / 70\"", shown);
		}
	}

	// The veteran's own button names its ability; pressed at night, it puts the veteran on alert (its own target).
	[Fact]
	public void VeteranAlertsFromItsOwnButton()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayAs(game, "Town/Veteran");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("SingleTargetMenu/AbilityNameLabel: \"Use\""), 30f), game.Output.ToString());
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			game.Run("call GameSceneUIController.HandleSingleTargetMenuClicked");
			int seat = Seat(game, "alice");
			Assert.True(game.WaitUntil(() => { lock (game.Server.Sync) { return Players(game)[seat].Target1 == seat; } }, 10f), "the veteran is not on alert");
		}
	}

	// The taunt menu offers the taunts the user owns; the one pressed plays on the player chosen, and is used up.
	[Fact]
	public void TauntPlaysOnThePlayerAndIsUsedUp()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			StandInServer.Account alice = game.Server.FindAccount("alice");
			alice.Add(25, 0, 1);
			alice.Add(25, 1, 1);
			game.Server.TimeScale = 5;
			GameJobTests.HostCustomGame(game);
			Assert.True(game.WaitForScene("Game"), "the custom game did not start");
			// Taunts are for the day's discussion.
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Discussion, 60f), "phase " + State.CurrentPhase);
			GameJobTests.Press(game, GameJobTests.Other(), "TauntButton");
			string rows = "GameSceneUIController/TauntMenu/TauntList/ItemContainer/ItemTemplate(Clone)";
			Assert.True(game.WaitUntil(() => game.Run("show").Contains(rows + "/NameLabel: \"Wave\"") && game.Output.ToString().Contains(rows + "/NameLabel: \"Cheer\""), 5f), "no taunts: " + game.Output);
			Assert.True(game.WaitUntil(() => Object.FindObjectsOfType<TauntMenuListItemController>().All(t => t.TauntPreviewImage.GetComponent<UnityEngine.UI.Image>().sprite?.name == "Taunts/" + t.NameLabel.text + "/Preview.png"), 5f), "the previews were not loaded");
			GameJobTests.Click(game, rows + "/button", go => go.GetComponentInParent<TauntMenuListItemController>().NameLabel.text == "Cheer");
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.UserService.Inventory.GetOwnedCountOfItem(UserItemType.Taunt, 1) == 0, 10f), "the taunt was not used up");
			Assert.NotNull(GameObject.Find("Taunts/Cheer"));
			Assert.False(alice.Owns(25, 1));
			Assert.True(alice.Owns(25, 0));
		}
	}

	// The potion master's menu offers its potions; the one pressed is sent.
	[Fact]
	public void PotionMasterSendsThePotionPicked()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayDealt(game, "Potion Master");
			System.Func<int> sent = Received(game, "PotionChosen");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			OpenMenu(game, GameJobTests.Other(), "GameSceneUIController/PotionMasterMenu(Clone)/AttackCounterLabel: \"3/3\"");
			game.Run("call GameSceneUIController/PotionMasterMenu(Clone)/AttackButton.OnPointerClick null");
			game.Run("call GameSceneUIController/PotionMasterMenu(Clone)/ConfirmButton.OnPointerClick null");
			Assert.True(game.WaitUntil(() => sent() == 1, 5f));
			Assert.Contains(GameJobTests.ChatLines(), l => l.Contains(GameJobTests.Other().Name));
		}
	}

	// A sheriff checks a player at night; the night's result is told in the chat the next morning.
	[Fact]
	public void SheriffCheckIsToldInTheChat()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			// Six Sheriffs and a Consigliere: the game goes on after the night.
			game.Server.TimeScale = 5;
			GameJobTests.HostCustomGame(game);
			Assert.True(game.WaitForScene("Game"), "the custom game did not start");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			Player target = GameJobTests.Other();
			GameJobTests.Press(game, target, "AbilityButton");
			Assert.True(game.WaitUntil(() => GameJobTests.ChatLines().Any(l => l.Contains(target.Name) && (l.EndsWith(" is a Sheriff.") || l.EndsWith(" is a Consigliere."))), 60f), string.Join("\n", GameJobTests.ChatLines()));
		}
	}
}
