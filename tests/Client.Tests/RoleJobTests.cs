// Jobs of the special roles (pirate duel, the roles' extra menus, night results, report), played from the game's start against the stand-in server.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class RoleJobTests
{
	private static GameState State { get { return GlobalServiceLocator.GameService.ActiveGameState; } }

	// Hosts a custom game of seven of that role ("Category/Role") and waits for its Game scene.
	private static void PlayAs(JobHarness game, string role)
	{
		GameJobTests.HostCustomGame(game, Enumerable.Repeat(role, 7).ToArray());
		Assert.True(game.WaitForScene("Game"), "the custom game did not start");
	}

	// Hosts the default custom game and, while names are picked, has the server deal alice that role (one that the
	// classic catalog lacks, or that a role list holds once).
	private static void PlayDealt(JobHarness game, string role)
	{
		GameJobTests.HostCustomGame(game);
		Assert.True(game.WaitForScene("Game"), "the custom game did not start");
		lock (game.Server.Sync)
		{
			StandInServer.Game played = game.Server.FindAccount("alice").Game;
			List<StandInServer.Player> players = (List<StandInServer.Player>)typeof(StandInServer.Game).GetField("players_", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(played);
			StandInServer.Player alice = players.First(p => p.Account != null && p.Account.Name == "alice");
			alice.Role = game.Server.Rules.Roles.Values.First(r => r.Name == role);
			alice.Team = game.Server.Rules.Team(alice.Role);
		}
	}

	// Counts the messages of that kind that the server receives from now on.
	private static System.Func<int> Received(JobHarness game, string message)
	{
		int count = 0;
		game.Server.Logger = line => { if (line.StartsWith("in alice " + message)) Interlocked.Increment(ref count); };
		return () => count;
	}

	// At night alice picks a player on the target list, and the role's menu opens with these rows.
	private static void OpenMenu(JobHarness game, string rows)
	{
		Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
		GameJobTests.Press(game, GameJobTests.Other(), "AbilityButton");
		Assert.True(game.WaitUntil(() => game.Run("show").Contains(rows), 5f), "no menu rows: " + game.Output);
		game.WaitUntil(() => false, 0.1f);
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
			game.Server.TimeScale = 5;
			PlayAs(game, "Neutral/Pirate");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.FirstDay, 30f), "phase " + State.CurrentPhase);
			Player target = GameJobTests.Other();
			GameJobTests.Press(game, target, "AbilityButton");
			Assert.True(game.WaitUntil(() => Object.FindObjectOfType<PirateMenuController>() != null, 60f), "no duel menu");
			Assert.Equal("", game.Run("call PirateMenuController.HandleSelection 2"));
			Assert.Equal("", game.Run("call PirateMenuController.HandleConfirm"));
			Assert.Contains(GameJobTests.ChatLines(), l => l.StartsWith("You will duel ") && l.Contains(target.Name) && l.EndsWith(" with the scimitar."));
			Assert.True(game.WaitUntil(() => GameJobTests.ChatLines().Any(l => l.Contains("the duel")), 60f), string.Join("\n", GameJobTests.ChatLines()));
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
			Object.FindObjectOfType<ReportPlayerController>().DetailsInput.text = "spams the chat";
			Object.FindObjectOfType<ReportPlayerController>().SubmitButton.onClick.Invoke();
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
			game.Server.TimeScale = 5;
			PlayAs(game, "Mafia/Forger");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			GameJobTests.Press(game, GameJobTests.Other(), "AbilityButton");
			Player target = State.Me.AbilityTargets.Single();
			game.Run("call GameSceneUIController/ForgerMenu(Clone)/ForgedWillInput.text \"I was the Sheriff.\"");
			game.Run("call ForgerAbilityController.HandleClose");
			Assert.Equal("I was the Sheriff.", State.ForgedWill);
			// The target is on the Town's side, and another forger of the Mafia attacks it tonight.
			lock (game.Server.Sync)
			{
				List<StandInServer.Player> players = RoleMenuJobTests.Players(game);
				players[target.Position].Team = 1;
				StandInServer.Player mafioso = players.First(p => p.IsBot && p.Position != target.Position);
				mafioso.Role = game.Server.Rules.Roles.Values.First(r => r.Name == "Mafioso");
				mafioso.Target1 = target.Position;
			}
			Assert.True(game.WaitUntil(() => !target.IsAlive && target.LastWill == "I was the Sheriff.", 60f), "will: " + target.LastWill);
		}
	}

	// The transporter's menu lists the players to swap with the first; the one pressed is sent as the second target.
	[Fact]
	public void TransporterSendsTheSecondPlayerPressed()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayAs(game, "Town/Transporter");
			System.Func<int> sent = Received(game, "NightTargetSecond");
			string rows = "GameSceneUIController/TransporterMenu(Clone)/PlayerButtonContainer/PlayerButtonPrefab(Clone)";
			OpenMenu(game, rows);
			GameJobTests.Click(game, rows, go => Text(go) != GameJobTests.Other().Name);
			game.Run("call TransporterAbilityMenuController.HandleConfirmClicked");
			Assert.True(game.WaitUntil(() => sent() == 1, 5f));
		}
	}

	// The hypnotist's menu lists the messages to plant; the one pressed is sent.
	[Fact]
	public void HypnotistSendsTheMessagePressed()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayAs(game, "Mafia/Hypnotist");
			System.Func<int> sent = Received(game, "HypnotistChoice");
			string rows = "GameSceneUIController/HypnotistMenu(Clone)/ChoiceContainer/ItemContainer/ItemTemplate(Clone)/ActivationButton";
			OpenMenu(game, rows);
			GameJobTests.Click(game, rows, go => go.GetComponentInParent<HypnotistChoiceListItem>().ChoiceDescriptionLabel.text == "You were moved to another place.");
			game.Run("call HypnotistAuxAbilityMenuController.HandleOkay");
			Assert.True(game.WaitUntil(() => sent() == 1, 5f));
		}
	}

	// The coven leader's menu (a drawer) lists the players to control the first into; the one pressed is sent.
	[Fact]
	public void CovenLeaderSendsTheSecondPlayerPressed()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			PlayDealt(game, "Coven Leader");
			System.Func<int> sent = Received(game, "NightTargetSecond");
			string rows = "GameSceneUIController/CovenLeaderMenu(Clone)/ListController/ItemContainer/ItemTemplate(Clone)/button";
			OpenMenu(game, rows);
			GameJobTests.Click(game, rows, go => true);
			game.Run("call CovenLeaderAbilityMenuController.HandleConfirm");
			Assert.True(game.WaitUntil(() => sent() == 1, 5f));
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
			OpenMenu(game, "GameSceneUIController/PotionMasterMenu(Clone)/AttackCounterLabel: \"3/3\"");
			game.Run("call PotionMasterAbilityMenuController.HandlePotionSelected 2");
			game.Run("call PotionMasterAbilityMenuController.HandleClickConfirm");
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
			GameJobTests.HostCustomGame(game);
			Assert.True(game.WaitForScene("Game"), "the custom game did not start");
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			Player target = GameJobTests.Other();
			GameJobTests.Press(game, target, "AbilityButton");
			Assert.True(game.WaitUntil(() => GameJobTests.ChatLines().Any(l => l.Contains(target.Name) && (l.EndsWith(" is a Sheriff.") || l.EndsWith(" is a Consigliere."))), 60f), string.Join("\n", GameJobTests.ChatLines()));
		}
	}
}
