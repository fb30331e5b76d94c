// Jobs of the Login scene and of the Home screen, played from the game's start against the stand-in server.
using System.Collections.Generic;
using StandInServer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountJobTests
{
	private const string Registration = "LoginSceneController/registrationController/";
	private const string ShopItems = "ShopController/ShopCategoryContainer/DefaultCategoryController(Clone)/ItemContainer/ItemPrefab(Clone)/";
	private const string Currency = "HomeSceneController/CurrencyController/";

	// Logs in and waits until the Home scene's controllers have started (the shop lists its categories).
	private static void EnterHome(JobHarness game)
	{
		game.LogIn("alice", "secret");
		Assert.True(game.WaitUntil(() => game.Run("show").Contains("categoryName: \"Characters\""), 10f), "the Home scene did not start");
		game.Run("wait 0.2");
	}

	// Fills the registration form past its terms, as a person types it, and submits it.
	internal static void Register(JobHarness game, string name, string password, string confirm, string email)
	{
		game.Run("call RegistrationController.HandleClickTOSAgree");
		game.Run("call " + Registration + "RegisterUsername.text " + name);
		game.Run("call " + Registration + "RegisterPassword.text " + password);
		game.Run("call " + Registration + "PasswordConfirm.text " + confirm);
		game.Run("call " + Registration + "Email.text " + email);
		game.Run("call RegistrationController.HandleClickSubmitRegistration");
	}

	// The shop's redeem page, as its prefab would place it: a code field, and the scene's dialog.
	private static void AddRedeemPage()
	{
		GameObject page = new GameObject("RedeemPage");
		page.AddComponent<DialogProvider>().Prefab = Object.FindObjectOfType<HomeSceneController>().GetComponent<DialogProvider>().Prefab;
		ShopRedeemCodeCategoryController redeem = page.AddComponent<ShopRedeemCodeCategoryController>();
		GameObject field = new GameObject("RedeemCode");
		field.transform.SetParent(page.transform, false);
		redeem.RedeemCode = field.AddComponent<TMP_InputField>();
	}

	[Fact]
	public void StartShowsTheLoginSceneInTheLoadedLanguage()
	{
		using (JobHarness game = new JobHarness())
		{
			Assert.Contains("WelcomeLabel: \"Welcome! Create an account to play.", game.Run("show"));
		}
	}

	[Fact]
	public void LogInReachesHomeWithTheAccountsData()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.LogIn("alice", "secret");
			Assert.Equal("alice", GlobalServiceLocator.UserService.UserInfo.Username);
		}
	}

	[Fact]
	public void LogInWithAWrongPasswordShowsTheStatusDialog()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Run("call LoginSceneController/UsernameField.text alice");
			game.Run("call LoginSceneController/PasswordField.text wrong");
			game.Run("call LoginSceneController.Username alice");
			game.Run("call LoginSceneController.Password wrong");
			game.Run("call LoginSceneController.HandleClickLogin");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("MessageText: \"Wrong account name or password.\""), 10f), game.Output.ToString());
			Assert.Equal("Login", UnityEngine.Internal.Engine.ActiveScene);
		}
	}

	[Fact]
	public void RegisteringCreatesAnAccountThatCanLogIn()
	{
		using (JobHarness game = new JobHarness())
		{
			Register(game, "bobby", "hunter22", "hunter22", "bobby@example.org");
			Assert.True(game.WaitUntil(() => game.Server.FindAccount("bobby") != null, 10f), "the server made no account");
			game.LogIn("bobby", "hunter22");
			Assert.Equal("bobby", GlobalServiceLocator.UserService.UserInfo.Username);
		}
	}

	[Fact]
	public void ReadStoryShowsTheStoryPopup()
	{
		using (JobHarness game = new JobHarness())
		{
			game.Run("call LoginSceneController.HandleClickReadStory");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("Body: \"A quiet town hides a few killers."), 10f), game.Output.ToString());
		}
	}

	[Fact]
	public void AChangedSettingIsSentAndKept()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.LogIn("alice", "secret");
			Account alice = game.Server.FindAccount("alice");
			game.Run("call SettingsController.MusicVolume 0.3");
			// Closing the settings panel disables the controller, which saves.
			game.Run("call SettingsController.enabled false");
			Assert.True(game.WaitUntil(() => alice.Settings[(int)UserSettings.Type.MusicVolume] == 30, 10f), "the server kept no volume");
			Assert.Equal(0.3f, UnityEngine.PlayerPrefs.GetFloat(UserSettings.USER_SETTING_KEY_PREFIX + UserSettings.Type.MusicVolume), 3);
		}
	}

	[Fact]
	public void HomeShowsTheChosenViewAndHidesTheLastOne()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			// The scene's inspector lists the objects of each view.
			HomeSceneController home = Object.FindObjectOfType<HomeSceneController>();
			home.ViewStates[HomeSceneController.View.Shop] = new HomeSceneController.ViewControllerState { Views = new List<GameObject> { Object.FindObjectOfType<ShopController>().gameObject } };
			home.ViewStates[HomeSceneController.View.Achievements] = new HomeSceneController.ViewControllerState { Views = new List<GameObject> { Object.FindObjectOfType<AchievementsViewController>().gameObject } };
			game.Run("call HomeSceneController.ShopHandler");
			game.Run("call HomeSceneController.AchievementsHandler");
			string shown = game.Run("show");
			Assert.Contains("titleText: \"First win\"", shown);
			Assert.DoesNotContain("categoryName: \"Characters\"", shown);
		}
	}

	[Fact]
	public void CurrencyPanelShowsTheAccountsPoints()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.FindAccount("alice").TownPoints = 1234;
			EnterHome(game);
			Assert.True(game.WaitUntil(() => game.Run("show").Contains(Currency + "TownPointLabel: \"1234\""), 5f), game.Run("show"));
			Assert.Contains(Currency + "MeritPointLabel: \"1000\"", game.Run("show"));
		}
	}

	[Fact]
	public void LiveTilesPageToTheNextTile()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			// In the scene the pips' container holds their toggle group; new special events lay the tiles out again.
			Object.FindObjectOfType<LiveTilesController>().PipContainer.gameObject.AddComponent<ToggleGroup>();
			game.Run("call LiveTilesController.HandleOnActiveSpecialEvents null");
			Assert.Contains("Headline: \"Welcome to the town.\"", game.Run("show"));
			game.Run("call LiveTilesController.HandleClickNextPage");
			game.Player.Step();
			string shown = game.Run("show");
			Assert.Contains("Headline: \"The Coven roles are waiting for you.\"", shown);
			Assert.DoesNotContain("Welcome to the town.", shown);
		}
	}

	[Fact]
	public void ShopCategoryListsItsItemsAndHidesOwnedOnes()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			// The first category of the list is Characters.
			game.Run("call ShopController/CategoryList/ItemContainer/ItemTemplate(Clone)/button.isOn true");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains(ShopItems + "Name: \"Townsman\""), 5f), game.Run("show"));
			Assert.Contains(ShopItems + "Name: \"Townswoman\"", game.Run("show"));
			game.Run("call ShopController.HandleToggleFilterTypeHideOwned true");
			string shown = game.Run("show");
			Assert.DoesNotContain("Name: \"Townsman\"", shown);
			Assert.Contains(ShopItems + "Name: \"Townswoman\"", shown);
		}
	}

	[Fact]
	public void BuyingWithTownPointsDebitsTheShownPoints()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			// Townswoman's Town Points product, as the purchase popup hands it on.
			game.Run("call ShopController.HandlePurchaseClicked 20100100 1");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains(Currency + "TownPointLabel: \"450\""), 5f), game.Run("show"));
			string shown = game.Run("show");
			Assert.True(shown.Contains("MessageText: \"You bought <b><color=yellow>Townswoman</color></b>.\""), shown);
			Account alice = game.Server.FindAccount("alice");
			Assert.Equal(450, alice.TownPoints);
			Assert.True(alice.Owns(1, 1));
		}
	}

	[Fact]
	public void BuyingWithRealMoneyGrantsNothing()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			// A real-money product goes to the store (none here), not to the game server, which would answer with an error.
			game.Run("call ShopController.HandlePurchaseClicked town_points_500 1");
			Assert.False(game.WaitUntil(() => game.Run("show").Contains("TitleText: \"Error\""), 2f), game.Run("show"));
			Assert.Contains(Currency + "TownPointLabel: \"500\"", game.Run("show"));
			Assert.Equal(500, game.Server.FindAccount("alice").TownPoints);
		}
	}

	[Fact]
	public void RedeemingAnUnknownCodeTellsItIsNotValid()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			AddRedeemPage();
			game.Run("call RedeemPage/RedeemCode.text ABCDEFGHIJ0123456789");
			game.Run("call ShopRedeemCodeCategoryController.HandleSubmitRedeemCode");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("MessageText: \"This code is not valid.\""), 5f), game.Run("show"));
		}
	}

	[Fact]
	public void NameChangeChecksThenRenamesTheAccount()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.FindAccount("alice").Add(23, 0, 1);
			EnterHome(game);
			game.Run("call NameChangePopupController.ShowPopup false false");
			game.Run("call HomeSceneController/nameChangePopup/nameInputField.text carol");
			game.Run("call NameChangePopupController.OnValueChanged carol");
			game.Run("call NameChangePopupController.OnCheckNameClick");
			Assert.True(game.WaitUntil(() => !game.Run("show").Contains("nameChangePopup/actionButton [button] (disabled)"), 5f), game.Run("show"));
			game.Run("call NameChangePopupController.OnActionButtonClick");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("MessageText: \"Your name is now carol.\""), 5f), game.Run("show"));
			Assert.Equal("carol", GlobalServiceLocator.UserService.UserInfo.Username);
			Assert.NotNull(game.Server.FindAccount("carol"));
		}
	}

	[Fact]
	public void AchievementsShowWhichAreEarned()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.FindAccount("alice").Achievements.Add(1);
			EnterHome(game);
			AchievementsContentItem firstWin = null;
			Assert.True(game.WaitUntil(() => (firstWin = System.Array.Find(Object.FindObjectsOfType<AchievementsContentItem>(), i => i.titleText.text == "First win")) != null, 5f), game.Run("show"));
			Assert.False(firstWin.unearnedOverlay.gameObject.activeSelf);
		}
	}

	[Fact]
	public void CauldronShowsTheServersStatus()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.FindAccount("alice").CauldronProgress = 2;
			EnterHome(game);
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.CauldronService.CurrentCauldron != null && GlobalServiceLocator.CauldronService.CurrentCauldron.Progress == 2, 5f));
			Assert.Equal(3, GlobalServiceLocator.CauldronService.CurrentCauldron.ProgressTarget);
		}
	}

	[Fact]
	public void ChoosingACharacterIsSentAndKept()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			Account alice = game.Server.FindAccount("alice");
			alice.ItemsOf(1).Remove(0);
			alice.Add(1, 1, 1);
			EnterHome(game);
			game.Run("call CustomizationViewController.OnSelectCustomizationType Character");
			// The scene lays the popup's grid out wide enough for its columns.
			CustomizationSelectionPopupController popup = System.Array.Find(Object.FindObjectsOfType<CustomizationSelectionPopupController>(), p => p.name.EndsWith("(Clone)"));
			popup.gridContainer.sizeDelta = new Vector2(1600, 800);
			string toggle = "CustomizationViewController/customizationSelectionPopupPrefab(Clone)/grid/gridRendererPrefab(Clone)/toggle";
			Assert.True(game.WaitUntil(() => game.Run("show").Contains(toggle + " [toggle off]"), 5f), game.Run("show"));
			string clicked = game.Run("call " + toggle + ".isOn true");
			// Leaving the customization view saves the choice.
			game.Run("call CustomizationViewController.SetActive false");
			Assert.True(game.WaitUntil(() => alice.Selections.Split(',')[0] == "1", 5f), alice.Selections + " " + clicked);
		}
	}

	// Rules and error paths the jobs rest on.

	[Fact]
	public void LogInWithAnEmptyFieldAsksForBothWithoutConnecting()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Run("call LoginSceneController/UsernameField.text alice");
			game.Run("call LoginSceneController.Username alice");
			game.Run("call LoginSceneController.HandleClickLogin");
			Assert.Contains("MessageText: \"Enter your account name and password.\"", game.Run("show"));
			game.Run("wait 0.5");
			Assert.False(game.Server.FindAccount("alice").IsOnline);
		}
	}

	[Fact]
	public void RegistrationWithMismatchedPasswordsIsRefusedBeforeSending()
	{
		using (JobHarness game = new JobHarness())
		{
			Register(game, "bobby", "hunter22", "hunter23", "bobby@example.org");
			Assert.Contains("MessageText: \"The passwords do not match.\"", game.Run("show"));
			game.Run("wait 0.5");
			Assert.Null(game.Server.FindAccount("bobby"));
		}
	}

	[Fact]
	public void RegisteringATakenNameShowsTheServersReason()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			Register(game, "alice", "hunter22", "hunter22", "alice@example.org");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("MessageText: \"That account name is not allowed or taken.\""), 10f), game.Run("show"));
			Assert.Equal("secret", game.Server.FindAccount("alice").Password);
			// The form can be sent again.
			Assert.DoesNotContain("SubmitButton [button] (disabled)", game.Run("show"));
		}
	}

	[Fact]
	public void ATakenNameIsReportedAndCannotBeTaken()
	{
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			game.Server.FindAccount("alice").Add(23, 0, 1);
			EnterHome(game);
			game.Run("call NameChangePopupController.ShowPopup false false");
			game.Run("call HomeSceneController/nameChangePopup/nameInputField.text bob");
			game.Run("call NameChangePopupController.OnValueChanged bob");
			game.Run("call NameChangePopupController.OnCheckNameClick");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("instructionText: \"This name is taken.\""), 5f), game.Run("show"));
			Assert.Contains("nameChangePopup/actionButton [button] (disabled)", game.Run("show"));
		}
	}

	[Fact]
	public void ARedeemCodeOfTheWrongLengthIsNotSent()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			AddRedeemPage();
			List<string> received = new List<string>();
			game.Server.Logger = line => { lock (received) received.Add(line); };
			game.Run("call RedeemPage/RedeemCode.text SHORTCODE");
			game.Run("call ShopRedeemCodeCategoryController.HandleSubmitRedeemCode");
			Assert.Contains("MessageText: \"The code has the wrong length.\"", game.Run("show"));
			game.Run("wait 0.5");
			lock (received) Assert.DoesNotContain(received, l => l.Contains("RedeemCode"));
		}
	}

	[Fact]
	public void HidingPetsIsKeptAsHidden()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			Account alice = game.Server.FindAccount("alice");
			Assert.False(GlobalServiceLocator.UserService.Settings.HidePetsEnabled);
			game.Run("call SettingsController.HidePetsEnabled true");
			game.Run("call SettingsController.enabled false");
			// The server keeps "hidden", which it sends back as a login's settings.
			Assert.True(game.WaitUntil(() => alice.Settings[(int)UserSettings.Type.HidePetsEnabled] == 1, 5f), "kept " + alice.Settings[(int)UserSettings.Type.HidePetsEnabled]);
		}
	}

	[Fact]
	public void RememberMeKeepsTheAccountName()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Run("call LoginSceneController/RememberMe.isOn true");
			game.LogIn("alice", "secret");
			Assert.Equal("alice", PlayerPrefs.GetString("Login.Username"));
		}
	}

	[Fact]
	public void TheDailyFreePotionFillsTheCauldron()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			CauldronViewController cauldron = Object.FindObjectOfType<CauldronViewController>();
			Assert.True(game.WaitUntil(() => cauldron.cauldronFSM != null && cauldron.cauldronFSM.GetState() is DailyFreePotionState, 10f), "the cauldron offers no free potion");
			// The potion's button hands the state its product, potion and bucket.
			((BaseCauldronState)cauldron.cauldronFSM.GetState()).onPurchasePotionClick("12600200,2,0");
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.CauldronService.CurrentCauldron.Progress == 1, 5f));
			Assert.Equal(1, game.Server.FindAccount("alice").CauldronProgress);
		}
	}
}
