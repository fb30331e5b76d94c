// Jobs of the special roles (pirate duel, forger, night results, report), played from the game's start against the stand-in server.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoleJobTests
{
	private static GameState State { get { return GlobalServiceLocator.GameService.ActiveGameState; } }

	// Hosts a custom game of seven of that role ("Category/Role") and waits for its Game scene, filled as the scene would.
	private static void PlayAs(JobHarness game, string role)
	{
		GameJobTests.HostCustomGame(game, Enumerable.Repeat(role, 7).ToArray());
		Assert.True(game.WaitForScene("Game"), "the custom game did not start");
		GameJobTests.FillGameScene();
	}

	// The role's extra ability menu, as the scene's inspector names it in the menu table (the role's AuxAbilityMenu name).
	internal static T GiveAuxMenu<T>(string name) where T : AuxAbilityMenuController
	{
		GameSceneUIController ui = Object.FindObjectOfType<GameSceneUIController>();
		GameObject menu = new GameObject(name + "MenuPrefab");
		menu.SetActive(false);
		T controller = menu.AddComponent<T>();
		ui.AuxAbilityMenus = ui.AuxAbilityMenus ?? new AuxAbilityMenuDictionary();
		ui.AuxAbilityMenus[name] = controller;
		return controller;
	}

	// The ability buttons of the target rows get their labels and are shown, as the rows' prefab holds them: a row
	// finds the labels of its buttons when a target is chosen, and the stand-in engine finds none on a hidden button.
	internal static void LabelTargetRows()
	{
		foreach (ActionPanelController panel in Object.FindObjectsOfType<ActionPanelController>())
		{
			foreach (UnityEngine.UI.Button button in new[] { panel.AbilityButton, panel.CancelAbilityButton })
			{
				if (button.GetComponentInChildren<TMPro.TextMeshProUGUI>(true) == null)
				{
					new GameObject("Label").AddComponent<TMPro.TextMeshProUGUI>().transform.SetParent(button.transform, false);
				}
				button.gameObject.SetActive(true);
			}
		}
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
			LabelTargetRows();
			GameJobTests.Press(GameJobTests.PanelOf(target.Position).HandleToggleAbilityAction);
			Assert.True(game.WaitUntil(() => Object.FindObjectOfType<PirateMenuController>() != null, 60f), "no duel menu");
			// The menu's three weapons, as its prefab holds them.
			PirateMenuController menu = Object.FindObjectOfType<PirateMenuController>();
			menu.Options = new[] { new GameObject("Rapier"), new GameObject("Scimitar"), new GameObject("Pistol") };
			menu.SelectedOptions = new[] { new GameObject(), new GameObject(), new GameObject() };
			menu.Results = new[] { new GameObject(), new GameObject(), new GameObject() };
			menu.ActiveResults = new[] { new GameObject(), new GameObject(), new GameObject() };
			game.Run("call PirateMenuController.HandleSelection 2");
			game.Run("call PirateMenuController.HandleConfirm");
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
			GameJobTests.Press(GameJobTests.PanelOf(target.Position).HandleClickReportAction);
			Assert.True(game.WaitUntil(() => Object.FindObjectOfType<ReportPlayerController>() != null, 5f), "no report form");
			game.WaitUntil(() => false, 0.2f);
			Object.FindObjectOfType<ReportPlayerController>().DetailsInput.text = "spams the chat";
			Object.FindObjectOfType<ReportPlayerController>().SubmitButton.onClick.Invoke();
			Assert.True(GlobalServiceLocator.GameService.IsPlayerAlreadyReported(target.Position));
			// The server keeps the report for the game.
			Assert.True(game.WaitUntil(() => game.Server.FindAccount("alice").Game.Reports.Any(r => r.Position == target.Position && r.Description == "spams the chat"), 5f));
			GameJobTests.Press(GameJobTests.PanelOf(target.Position).HandleClickReportAction);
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
			// The menu plays its show and hide through its animator.
			GiveAuxMenu<ForgerAbilityController>("Forger").gameObject.AddComponent<Animator>();
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			LabelTargetRows();
			GameJobTests.Press(GameJobTests.PanelOf(GameJobTests.Other().Position).HandleToggleAbilityAction);
			ForgerAbilityController menu = Object.FindObjectOfType<ForgerAbilityController>();
			Player target = State.Me.AbilityTargets.Single();
			menu.ForgedWillInput.text = "I was the Sheriff.";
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

	// A sheriff checks a player at night; the night's result is told in the chat the next morning.
	[Fact]
	public void SheriffCheckIsToldInTheChat()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			// Six Sheriffs and a Consigliere: the game goes on after the night.
			GameJobTests.HostCustomGame(game);
			Assert.True(game.WaitForScene("Game"), "the custom game did not start");
			GameJobTests.FillGameScene();
			Assert.True(game.WaitUntil(() => State.CurrentPhase == GameState.Phase.Night, 60f), "phase " + State.CurrentPhase);
			Player target = GameJobTests.Other();
			LabelTargetRows();
			GameJobTests.Press(GameJobTests.PanelOf(target.Position).HandleToggleAbilityAction);
			Assert.True(game.WaitUntil(() => GameJobTests.ChatLines().Any(l => l.Contains(target.Name) && (l.EndsWith(" is a Sheriff.") || l.EndsWith(" is a Consigliere."))), 60f), string.Join("\n", GameJobTests.ChatLines()));
		}
	}
}
