// Jobs that rest on the data under Assets/ (languages, scrolls, cauldron balloons, XML popups, account items,
// promotions, live tiles), played from the game's start against the stand-in server.
using System.Collections.Generic;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;
using SM = Server.MessageType;

public class DataJobTests
{
	/// <summary>
	/// Path prefix of the scroll popup's objects; the scroll test joins it with item names to build
	/// commands and the lines it expects from "show".
	/// </summary>
	private const string ScrollPopup = "CustomizationViewController/customizationScrollPopupPrefab(Clone)/";

	// Picks the language at that position of the Login screen's language list, as its dropdown does.
	private static void ChooseLanguage(JobHarness game, int position)
	{
		// The list is filled once the services are up.
		Assert.True(game.WaitUntil(() => Object.FindObjectOfType<LanguageSelectionController>().dropdown.options.Count == 2, 5f), "the language list is not filled");
		// The call sets the dropdown's value, as a user's pick would, so the dropdown's own change
		// handling runs.
		game.Run("call LanguageSelectionController/dropdown.value " + position);
		// The string table loads from the disk meanwhile.
		game.WaitUntil(() => false, 0.5f);
	}

	// Presses Login with both fields empty and tells the message of the dialog that answers.
	private static string EmptyLoginMessage(JobHarness game)
	{
		game.Run("call LoginSceneController.HandleClickLogin");
		string shown = game.Run("show");
		// LastIndexOf picks the newest dialog when "show" lists more than one.
		int at = shown.LastIndexOf("MessageText: \"");
		// The number 14 is the length of `MessageText: "`. For example, if the text ends in
		// `MessageText: "Hi"`, the substring starts at the H and runs 2 characters, up to the
		// closing quote. With no dialog shown, the whole "show" text is returned, so the assertion
		// prints the full screen.
		return at < 0 ? shown : shown.Substring(at + 14, shown.IndexOf('"', at + 14) - at - 14);
	}


	[Fact]
	public void TheSecondLanguageChangesTheLoginTextsAndIsKeptAfterALoginAndARestart()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			// Position 1 is German, as the next assertion shows; the second test stores German as
			// id 2, and the list then shows position 1.
			ChooseLanguage(game, 1);
			Assert.Equal("Gib deinen Kontonamen und dein Passwort ein.", EmptyLoginMessage(game));
			// The server's settings (English) come with the login; the language chosen here stays.
			game.LogIn("alice", "secret");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("HomeSceneController/PlayButtonLabel: \"Spielen\""), 10f), game.Run("show"));

			// The registration screen after the restart is still German, which proves the choice
			// was stored and not replaced by the server's English settings.
			game.Restart();
			AccountJobTests.OpenRegistration(game);
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("WelcomeLabel: \"Willkommen! Lege ein Konto an, um zu spielen."), 10f), game.Run("show"));
		}
	}

	[Fact]
	public void TheLanguageListShowsTheKeptLanguageAndSwitchesBackToEnglish()
	{
		using (JobHarness game = new JobHarness())
		{
			// German (id 2) was chosen in an earlier run.
			PlayerPrefs.SetInt(UserSettings.USER_SETTING_KEY_PREFIX + UserSettings.Type.UILanguage, 2);
			game.Player.Start("Loading", Application.persistentDataPath);
			Assert.True(game.WaitForScene("Login"), "the game did not restart");
			// A call that gives the field no value returns the field's current value as text.
			Assert.True(game.WaitUntil(() => game.Run("call LanguageSelectionController/dropdown.value").Trim() == "1", 5f), "the language list does not show German");
			ChooseLanguage(game, 0);
			Assert.Equal("Enter your account name and password.", EmptyLoginMessage(game));
		}
	}

	[Fact]
	public void ThreeScrollsOfDifferentRolesAreEquippedAndAFourthIsRefused()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			Account alice = game.Server.FindAccount("alice");
			// Four items with ids 0 to 3, one of each, are added before entering Home, so they
			// come with the account's data. The last assertion expects the three equipped scrolls
			// as ids 0, 1 and 2.
			for (int id = 0; id < 4; id++)
			{
				alice.Add(16, id, 1);
			}
			AccountJobTests.EnterHome(game);
			game.Run("call HomeSceneController.CustomizationHandler");
			game.Run("call CustomizationViewController/scrollsEditButton.OnPointerClick null");
			// The Jailor entry is the fourth scroll; once it shows, the popup's list is filled.
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("inventoryItemLayoutGroup/Jailor scroll/nameText"), 5f), game.Run("show"));
			foreach (string scroll in new[] { "Sheriff", "Doctor", "Investigator" })
			{
				// The path is quoted because the item names contain a space.
				game.Run("call \"" + ScrollPopup + "inventoryItemLayoutGroup/" + scroll + " scroll/toggle.isOn\" true");
				Assert.Contains(ScrollPopup + "instructionText: \"Equip " + scroll + " scroll?\"", game.Run("show"));
				game.Run("call " + ScrollPopup + "actionButton.OnPointerClick null");
			}
			// The three slots are full, so a fourth toggle gets the refusal text, and the
			// selections stay at three ids.
			game.Run("call \"" + ScrollPopup + "inventoryItemLayoutGroup/Jailor scroll/toggle.isOn\" true");
			Assert.Contains(ScrollPopup + "instructionText: \"You cannot equip more scrolls.\"", game.Run("show"));
			Assert.Equal(new[] { 0, 1, 2 }, GlobalServiceLocator.UserService.Selections.scrolls);
		}
	}

	[Fact]
	public void ClickingTheDailyPotionBalloonBrewsThePotion()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			AccountJobTests.EnterHome(game);
			game.Run("call HomeSceneController.CauldronHandler");
			XmlImageController balloon = null;
			// The lambda assigns the balloon it finds, so the polled condition also hands the
			// balloon to the click below.
			Assert.True(game.WaitUntil(() => (balloon = Object.FindObjectsOfType<XmlImageController>().FirstOrDefault(c => c.ImageAsset.name == "Balloon")) != null, 10f), "no balloon to click");
			balloon.OnPointerClick(null);
			Assert.True(game.WaitUntil(() => game.Server.FindAccount("alice").CauldronProgress == 1, 5f), "the server brewed no potion");
		}
	}

	[Fact]
	public void TheStoryPopupClosesOnItsCloseButton()
	{
		using (JobHarness game = new JobHarness())
		{
			// The patch notes popup of the first start comes first; its Close button closes it.
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("Title: \"Patch notes\""), 10f), game.Run("show"));
			// The patch notes popup has the same path as the story popup, so it is closed first;
			// that way the later close and the absence check refer to the story popup only.
			game.Run("call LoginSceneController/xmlAssetPopupPrefab(Clone)/Close.Activate");
			game.Run("call LoginSceneController.HandleClickReadStory");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("Title: \"The story\""), 10f), game.Run("show"));
			game.Run("call LoginSceneController/xmlAssetPopupPrefab(Clone)/Close.Activate");
			// The short wait lets the closed popup be destroyed before "show" lists the scene.
			game.Run("wait 0.1");
			Assert.DoesNotContain("xmlAssetPopupPrefab(Clone)", game.Run("show"));
		}
	}

	// The premium popup shows its prices; Close closes it, and Buy hands premium to the store, whose billing (on
	// Android) declines it.
	[Fact]
	public void TheAccountListOpensThePremiumPopupWithItsPrices()
	{
		// As the Player's --platform Android sets it.
		Application.platform = RuntimePlatform.Android;
		// Application.platform is static, so the finally block restores LinuxPlayer even when an
		// assertion fails; the tests run one at a time and would otherwise inherit Android.
		try
		{
			using (JobHarness game = new JobHarness("alice:secret"))
			{
				AccountJobTests.EnterHome(game);
				string shown = game.Run("show");
				Assert.Contains("CustomizationAccountListItemTemplate(Clone)/nameText: \"Desktop edition\"", shown);
				// The first item is premium.
				const string BuyPremium = "call CustomizationAccountListController/ItemContainer/CustomizationAccountListItemTemplate(Clone)/buyButton#1.OnPointerClick null";
				game.Run(BuyPremium);
				shown = game.Run("show");
				Assert.Contains("premiumPopupPrefab(Clone)/PremiumBuyButtonText: \"Buy for 4.99\"", shown);
				Assert.Contains("premiumPopupPrefab(Clone)/ComboPanelHeaderLabel: \"Premium and Coven\"", shown);
				game.Run("call CustomizationAccountListController/premiumPopupPrefab(Clone)/CloseButton.OnPointerClick null");
				game.Run("wait 0.1");
				Assert.DoesNotContain("premiumPopupPrefab(Clone)", game.Run("show"));
				game.Run(BuyPremium);
				// JobHarness.Log returns the log text written while the action runs, which is
				// where the store reports the declined payment.
				string log = JobHarness.Log(() =>
				{
					game.Run("call CustomizationAccountListController/premiumPopupPrefab(Clone)/PremiumBuyButton.OnPointerClick null");
					game.Run("wait 1");
				});
				// The regular expression accepts any product id, as long as it has no spaces.
				Assert.Matches("Purchase of \\S+ Failed: PaymentDeclined", log);
				Assert.DoesNotContain("premiumPopupPrefab(Clone)", game.Run("show"));
			}
		}
		finally
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
	}

	[Fact]
	public void APresentedPromotionShowsItsOfferAndCloses()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			AccountJobTests.EnterHome(game);
			game.Server.FindAccount("alice").Send(new Out(SM.PresentPromotion).Txt("0,7,promotion_starter,0.25,3600"));
			// The expected price follows from the 0.25 in the message: 4.99 × 0.75 = 3.7425, shown
			// as $3.74 and 25% off.
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("Price: \"$3.74 instead of $4.99 (25% off)\""), 10f), game.Run("show"));
			PromotionPopup popup = Object.FindObjectOfType<PromotionPopup>();
			Object.FindObjectsOfType<XmlImageController>().First(c => c.ImageAsset.name == "Close").OnPointerClick(null);
			game.Run("wait 0.1");
			// Unity's == reports a destroyed object as null, so this check passes once the popup
			// is gone, even though the C# reference still exists.
			Assert.True(popup == null, "the promotion stays open");
		}
	}

	[Fact]
	public void TheFeaturedLiveTileOpensThePurchaseOfItsItem()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			AccountJobTests.EnterHome(game);
			// Two steps to the right bring up the tile whose headline is checked next.
			game.Run("call LiveTilesController/PipRight.OnPointerClick null");
			game.Run("call LiveTilesController/PipRight.OnPointerClick null");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("Headline: \"New in the shop: the Townswoman.\""), 5f), game.Run("show"));
			// The empty answer shows the call ran with nothing to report, before the purchase
			// popup is checked.
			Assert.Equal("", game.Run("call LiveTilesController/LiveTileContainer/LiveTilesXmlLoaderPrefab(Clone)/loader/targetTransform/Button.Activate"));
			Assert.Contains("purchasePrefab(Clone)/NameLabel: \"Townswoman\"", game.Run("show"));
			Assert.Equal("", game.Run("call LiveTilesController/purchasePrefab(Clone)/MeritPoints.OnPointerClick null"));
			// Clicking the merit-point option leads to a label showing 500, which the test waits
			// for.
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("MeritPointLabel: \"500\""), 5f), game.Run("show"));
		}
	}
}
