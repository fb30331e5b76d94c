// Jobs of the Login scene and of the Home screen, played from the game's start against the stand-in server.
using System.Collections.Generic;
using System.Linq;
using StandInServer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountJobTests
{
	/// <summary>
	/// Registration is the path prefix of the registration form's fields. Register appends a field
	/// name and ".text" to it. It is internal, so other test classes in the assembly can build the
	/// same paths.
	/// </summary>
	internal const string Registration = "LoginSceneController/RegistrationPanel/registrationController/";
	/// <summary>
	/// Every listed item row has this same path. A Contains check on "Name:" under it therefore
	/// matches any row that is shown.
	/// </summary>
	private const string ShopItems = "ShopController/ShopCategoryContainer/DefaultCategoryController(Clone)/ItemContainer/ItemPrefab(Clone)/";
	/// <summary>
	/// Buy checks this popup's NameLabel, then presses the child named after the currency:
	/// "TownPoints", "MeritPoints" or "USD".
	/// </summary>
	private const string Popup = "ShopController/ShopCanvas/PurchasePrefab(Clone)/";
	private const string Currency = "HomeSceneController/CurrencyController/";

	// Logs in (unless logged in already) and waits until the Home scene's controllers have started (the play button has its label).
	internal static void EnterHome(JobHarness game)
	{
		// Logging in only from the Login scene lets a caller that is already past it, such as
		// after a Facebook login, call this as well.
		if (UnityEngine.Internal.Engine.ActiveScene == "Login")
		{
			game.LogIn("alice", "secret");
		}
		// WaitUntil gives false once its 10 seconds run out, and the assertion then fails with the
		// message.
		Assert.True(game.WaitUntil(() => game.Run("show").Contains("HomeSceneController/PlayButtonLabel: \"Play\""), 10f), "the Home scene did not start");
		game.Run("wait 0.2");
	}

	// Logs in with the Login screen's Facebook button as alice, whose account is linked to the Facebook stand-in's user.
	internal static void FacebookLogIn(JobHarness game)
	{
		// The server account gets the id that the Facebook login is expected to carry, built from
		// the OS user name. It is set before the press, so the account is found when the login
		// arrives.
		game.Server.FindAccount("alice").FacebookId = "local-" + System.Environment.UserName;
		// The button is wired once the scene's start has its services (it then shows the patch notes).
		Assert.True(game.WaitUntil(() => game.Run("show").Contains("Title: \"Patch notes\""), 10f), game.Run("show"));
		game.Run("call LoginSceneController.HandleClickFacebookLogin");
		// On failure the assertion shows the current show output, so the failing screen is visible
		// in the message.
		Assert.True(game.WaitForScene("Home"), game.Run("show"));
	}

	// Opens the registration popup with the Register button (unless a Facebook login has opened it) and agrees to its
	// notices: the registration form shows.
	internal static void OpenRegistration(JobHarness game)
	{
		// A failed Facebook login can already have opened the notices, as CloseRegistrationAfterIt
		// describes, and in that case Register is not pressed again.
		if (Object.FindObjectOfType<RegistrationNoticesController>() == null)
		{
			// A call that returns empty text counts as success. Any other text fails the assertion
			// and shows that text.
			Assert.Equal("", game.Run("call LoginSceneController/LoginPanel/RegisterButton.OnPointerClick null"));
		}
		Assert.Equal("", game.Run("call LoginSceneController/RegistrationPanel/RegistrationNoticesController/AgreeButton.OnPointerClick null"));
	}

	// Opens the registration form, fills it as a person types it, and submits it.
	internal static void Register(JobHarness game, string name, string password, string confirm, string email, string referrer = "\"\"")
	{
		OpenRegistration(game);
		// Values are passed unquoted, so a value with spaces must come quoted. The referrer
		// default, a quoted empty string, clears the field.
		game.Run("call " + Registration + "RegisterUsername.text " + name);
		game.Run("call " + Registration + "RegisterPassword.text " + password);
		game.Run("call " + Registration + "PasswordConfirm.text " + confirm);
		game.Run("call " + Registration + "Email.text " + email);
		game.Run("call " + Registration + "Referer.text " + referrer);
		// Register does not wait for an answer. Each caller waits on the server's account or on a
		// dialog.
		game.Run("call " + Registration + "SubmitButton.OnPointerClick null");
	}

	// After a web registration the game tries the Facebook login, whose failure opens the registration popup again;
	// its notices' Disagree button closes it, back to the login panel.
	private static void CloseRegistrationAfterIt(JobHarness game)
	{
		string disagree = "LoginSceneController/RegistrationPanel/RegistrationNoticesController/DisagreeButton";
		// The popup reopens only after the Facebook attempt fails, so the Disagree button is
		// awaited before it is pressed.
		Assert.True(game.WaitUntil(() => game.Run("show").Contains(disagree + " [button]"), 10f), game.Run("show"));
		Assert.Equal("", game.Run("call " + disagree + ".OnPointerClick null"));
	}

	// Opens the shop and presses the category of that name in its list, unless it is the one shown.
	private static void OpenShop(JobHarness game, string category)
	{
		game.Run("call HomeSceneController.ShopHandler");
		// The category label appears once the shop has built its list.
		Assert.True(game.WaitUntil(() => game.Run("show").Contains("categoryName: \"" + category + "\""), 5f), game.Run("show"));
		game.Run("wait 0.1");
		// The category is pressed only when its toggle is off. If no list item has that name, Find
		// gives null and the .button access throws, which fails the test.
		if (!System.Array.Find(Object.FindObjectsOfType<ShopCategoryListItemController>(), c => c.categoryName.text == category).button.isOn)
		{
			// Every category row has the same button path. The predicate picks the button whose
			// list item shows the wanted category name.
			GameJobTests.Click(game, "ShopController/CategoryList/ItemContainer/ItemTemplate(Clone)/button", go => go.GetComponentInParent<ShopCategoryListItemController>().categoryName.text == category);
		}
		game.Run("wait 0.2");
	}

	// Presses the shop's item of that name (the filter leaves it first).
	private static void PressShopItem(JobHarness game, string category, string item)
	{
		OpenShop(game, category);
		// The filter text is quoted, so names with spaces such as "Town Points" or "Name change"
		// reach the field whole.
		game.Run("call ShopController/FilterTextInput.text \"" + item + "\"");
		Assert.True(game.WaitUntil(() => game.Run("show").Contains(ShopItems + "Name: \"" + item + "\""), 5f), game.Run("show"));
		// All rows share this path, so the press goes to the first row. The filter has left the
		// wanted item there.
		game.Run("call ShopController/ShopCategoryContainer/DefaultCategoryController(Clone)/ItemContainer/ItemPrefab(Clone).OnPointerClick null");
	}

	// Opens the purchase popup of the shop's item of that name, and presses the price button.
	internal static void Buy(JobHarness game, string category, string item, string currency)
	{
		PressShopItem(game, category, item);
		// Confirms the popup opened for the wanted item before a price button is pressed.
		Assert.Contains(Popup + "NameLabel: \"" + item + "\"", game.Run("show"));
		game.Run("call " + Popup + currency + ".OnPointerClick null");
	}

	// Opens the name change from the shop's account page, types that name and checks it.
	private static void CheckNewName(JobHarness game, string name)
	{
		OpenShop(game, "Account");
		game.Run("call ShopController/FilterTextInput.text \"Name change\"");
		game.Run("call ShopController/ShopCategoryContainer/DefaultCategoryController(Clone)/ItemContainer/ItemPrefab(Clone).OnPointerClick null");
		Assert.True(game.WaitUntil(() => Object.FindObjectOfType<NameChangePopupController>() != null, 5f), game.Run("show"));
		// The check button is disabled while the name field is still empty.
		Assert.Contains("nameChangePrefab(Clone)/checkNameButton [button] (disabled)", game.Run("show"));
		game.Run("call ShopController/nameChangePrefab(Clone)/nameInputField.text " + name);
		game.Run("call ShopController/nameChangePrefab(Clone)/checkNameButton.OnPointerClick null");
	}

	// Types a code on the shop's redeem page and submits it.
	private static void Redeem(JobHarness game, string code)
	{
		OpenShop(game, "Redeem code");
		game.Run("call ShopController/ShopCategoryContainer/RedeemCodeCategoryController(Clone)/RedeemCode.text " + code);
		// The code is submitted through the category controller's handler, not by a button press.
		game.Run("call ShopRedeemCodeCategoryController.HandleSubmitRedeemCode");
	}

	[Fact]
	public void StartShowsTheLoginSceneInTheLoadedLanguage()
	{
		using (JobHarness game = new JobHarness())
		{
			OpenRegistration(game);
			// The welcome label belongs to the registration form, which shows only after the
			// notices are agreed to.
			Assert.Contains("WelcomeLabel: \"Welcome! Create an account to play.", game.Run("show"));
		}
	}

	[Fact]
	public void LogInReachesHomeWithTheAccountsData()
	{
		// Each "name:password" argument gives an account that game.Server.FindAccount returns
		// later.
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
			game.Run("call LoginSceneController/LoginPanel/UsernameField.text alice");
			game.Run("call LoginSceneController/LoginPanel/PasswordField.text wrong");
			game.Run("call LoginSceneController.HandleClickLogin");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("MessageText: \"Wrong account name or password.\""), 10f), game.Output.ToString());
			// A wrong password leaves the game in the Login scene.
			Assert.Equal("Login", UnityEngine.Internal.Engine.ActiveScene);
		}
	}

	// A login while the server can't be reached fails; pressing Login again once it can be reached sends one login,
	// not one more for each failed try.
	[Fact]
	public void LogInAgainAfterTheServerWasUnreachableSendsOneLogin()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			// Start, then read the port, then Stop: this yields a loopback port the OS chose that
			// now refuses connections. PointAt aims the game at it, so the first login fails to
			// connect.
			System.Net.Sockets.TcpListener closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			closed.Start();
			game.PointAt(((System.Net.IPEndPoint)closed.LocalEndpoint).Port);
			closed.Stop();
			game.Run("call LoginSceneController/LoginPanel/UsernameField.text alice");
			game.Run("call LoginSceneController/LoginPanel/PasswordField.text secret");
			game.Run("call LoginSceneController/LoginPanel/LoginButton.OnPointerClick null");
			// A predicate that never holds makes WaitUntil a fixed one-second wait while the game
			// keeps running. Its false result is ignored.
			game.WaitUntil(() => false, 1f);
			game.PointAt(game.Server.Port);
			int logins = 0;
			// The logger is installed after the failed try, so only requests from then on are
			// counted. Interlocked keeps the count right if the logger runs on a thread other than
			// the test's.
			game.Server.Logger = line => { if (line.Contains(" RequestLoadHomepage ")) System.Threading.Interlocked.Increment(ref logins); };
			game.LogIn("alice", "secret");
			game.WaitUntil(() => false, 1f);
			// Exactly one: a login still queued from the failed try would make this 2.
			Assert.Equal(1, logins);
		}
	}

	[Fact]
	public void RegisteringCreatesAnAccountThatCanLogIn()
	{
		using (JobHarness game = new JobHarness())
		{
			Register(game, "bobby", "hunter22", "hunter22", "bobby@example.org");
			// Registration is asynchronous; the test allows up to 10 seconds for the account to
			// appear on the server.
			Assert.True(game.WaitUntil(() => game.Server.FindAccount("bobby") != null, 10f), "the server made no account");
			// The reopened popup has to be closed before LogIn can use the login panel.
			CloseRegistrationAfterIt(game);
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
			EnterHome(game);
			Account alice = game.Server.FindAccount("alice");
			game.Run("call BurgerMenu/SettingsButton.OnPointerClick null");
			game.Run("wait 0.1");
			// A slider value of 0.3 is expected to arrive on the server as 30, as the volume
			// assertion checks.
			game.Run("call SettingsController/MusicVolumeSlider.value 0.3");
			// One press flips the chat filter, and the server is then expected to hold 0 for it.
			game.Run("call SettingsController/ChatFilterEnabledToggle.OnPointerClick null");
			// Closing the settings panel saves.
			game.Run("call SettingsController/CloseButton.OnPointerClick null");
			// The account's settings are indexed by the enum's int value.
			Assert.True(game.WaitUntil(() => alice.Settings[(int)UserSettings.Type.ChatFilterEnabled] == 0, 10f), "the server kept no chat filter");
			Assert.True(game.WaitUntil(() => alice.Settings[(int)UserSettings.Type.MusicVolume] == 30, 10f), "the server kept no volume");
			// Precision 3 makes xUnit round both values to three decimals before it compares them.
			Assert.Equal(0.3f, UnityEngine.PlayerPrefs.GetFloat(UserSettings.USER_SETTING_KEY_PREFIX + UserSettings.Type.MusicVolume), 3);
		}
	}

	[Fact]
	public void HomeShowsTheChosenViewAndHidesTheLastOne()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			game.Run("call HomeSceneController.ShopHandler");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("categoryName: \"Characters\""), 5f), game.Run("show"));
			game.Run("call HomeSceneController.AchievementsHandler");
			game.Run("wait 0.2");
			string shown = game.Run("show");
			Assert.Contains("titleText: \"First win\"", shown);
			// The shop's category label must be gone, because opening the achievements hides the
			// shop.
			Assert.DoesNotContain("categoryName: \"Characters\"", shown);
		}
	}

	[Fact]
	public void CurrencyPanelShowsTheAccountsPoints()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			// Set before EnterHome, so the login loads 1234. The 1000 merit points checked next
			// are the seeded account's own value.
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
			Assert.Contains("Headline: \"Welcome to the town.\"", game.Run("show"));
			game.Run("call LiveTilesController/PipRight.OnPointerClick null");
			// Steps the game once, so the page change shows before show is read.
			game.Player.Step();
			string shown = game.Run("show");
			Assert.Contains("Headline: \"The Coven roles are waiting for you.\"", shown);
			Assert.DoesNotContain("Welcome to the town.", shown);
			// Back to the first page, whose pip is the one on.
			game.Run("call LiveTilesController/PipLeft.OnPointerClick null");
			game.Player.Step();
			shown = game.Run("show");
			Assert.Contains("Headline: \"Welcome to the town.\"", shown);
			// The two pip lines must be in this order, with the first on. Removing "\r" lets the
			// check hold with either line ending.
			Assert.Contains("PipContainer/PipPrefab(Clone) [toggle on]\nLiveTilesController/PipContainer/PipPrefab(Clone) [toggle off]", shown.Replace("\r", ""));
		}
	}

	[Fact]
	public void ShopCategoryListsItsItemsAndHidesOwnedOnes()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			OpenShop(game, "Characters");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains(ShopItems + "Name: \"Townsman\""), 5f), game.Run("show"));
			Assert.Contains(ShopItems + "Name: \"Townswoman\"", game.Run("show"));
			// The assertions below hold only if the seeded account owns Townsman and not
			// Townswoman.
			game.Run("call ShopController/HideOwnedToggle.isOn true");
			string shown = game.Run("show");
			Assert.DoesNotContain("Name: \"Townsman\"", shown);
			Assert.Contains(ShopItems + "Name: \"Townswoman\"", shown);
		}
	}

	[Fact]
	public void BuyingFromThePopupDebitsThePointsOfItsButton()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			Buy(game, "Characters", "Townswoman", "TownPoints");
			// The account starts with 500 town points (see BuyingWithRealMoneyGrantsNothing), so a
			// label of 450 means Townswoman cost 50.
			Assert.True(game.WaitUntil(() => game.Run("show").Contains(Currency + "TownPointLabel: \"450\""), 5f), game.Run("show"));
			string shown = game.Run("show");
			Assert.True(shown.Contains("MessageText: \"You bought <b><color=yellow>Townswoman</color></b>.\""), shown);
			Account alice = game.Server.FindAccount("alice");
			Assert.Equal(450, alice.TownPoints);
			Assert.True(alice.Owns(1, 1));

			// Dismisses the result dialog before the second purchase.
			game.Run("call DialogController.HandleClickButton1");
			Buy(game, "Pets", "Cat", "MeritPoints");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains(Currency + "MeritPointLabel: \"200\""), 5f), game.Run("show"));
			// Merit points start at 1000, and the Cat costs 800, which leaves the 200 the label
			// shows.
			Assert.Equal(1000 - 800, alice.MeritPoints);
			Assert.True(alice.Owns(4, 0));
		}
	}

	[Fact]
	public void BuyingWithTooFewPointsOffersTownPoints()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			// 10 town points are less than the 50 that Townswoman costs, so the purchase is
			// refused.
			game.Server.FindAccount("alice").TownPoints = 10;
			EnterHome(game);
			Buy(game, "Characters", "Townswoman", "TownPoints");
			Assert.True(game.WaitUntil(() => Object.FindObjectOfType<PurchasePaidCurrencyPopupController>() != null, 5f), game.Run("show"));
			// The balance stays at 10: the refused purchase debits nothing.
			Assert.Equal(10, game.Server.FindAccount("alice").TownPoints);
			// The offer's first pack opens its own purchase popup, with its price.
			game.Run("wait 0.3");
			game.Run("call HomeSceneController/purchaseResultPopup/PurchasePaidCurrencyPrefab(Clone)/ShopCategoryContainer/DefaultCategoryController(Clone)/ItemContainer/ItemPrefab(Clone)#1.OnPointerClick null");
			string shown = game.Run("show");
			Assert.Contains("purchaseResultPopup/PurchasePrefab(Clone)/NameLabel: \"Town Points\"", shown);
			// The pack's popup shows its USD price label rather than a points price.
			Assert.Contains("purchaseResultPopup/PurchasePrefab(Clone)/USD/PriceLabel: \"4.99\"", shown);
		}
	}

	// The Home scene's list of scrolls: a row's Buy opens the purchase popup, whose Merit Points button buys the scroll.
	[Fact]
	public void ScrollListBuysAScroll()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			string row = "CustomizationProfileShopItemListController/ItemContainer/Sheriff scroll/";
			// The row name contains a space, so the whole call target is quoted.
			game.Run("call \"" + row + "buyButton.OnPointerClick\" null");
			Assert.Contains("CustomizationProfileShopItemListController/purchasePrefab(Clone)/NameLabel: \"Sheriff scroll\"", game.Run("show"));
			// A cleared quantity field buys one, at one's price.
			string quantity = "call CustomizationProfileShopItemListController/purchasePrefab(Clone)/QuantityInput.text ";
			// A quantity of 3 is expected to show a price of 300, so one scroll costs 100.
			game.Run(quantity + "3");
			Assert.Contains("purchasePrefab(Clone)/MeritPoints/PriceLabel: \"300\"", game.Run("show"));
			// A quoted empty string clears the field, and the price goes back to one scroll's 100.
			game.Run(quantity + "\"\"");
			Assert.Contains("purchasePrefab(Clone)/MeritPoints/PriceLabel: \"100\"", game.Run("show"));
			game.Run("call CustomizationProfileShopItemListController/purchasePrefab(Clone)/MeritPoints.OnPointerClick null");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains(row + "quantityText: \"1\""), 5f), game.Run("show"));
			// 1000 merit points minus one scroll at 100 leaves 900.
			Assert.Equal(900, game.Server.FindAccount("alice").MeritPoints);
		}
	}

	[Fact]
	public void BuyingWithRealMoneyGrantsNothing()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			// A real-money product goes to the store (none here), not to the game server, which would answer with an error.
			Buy(game, "Town Points", "Town Points", "USD");
			// Assert.False lets the full 2 seconds pass and requires that no Error dialog appears
			// in that time.
			Assert.False(game.WaitUntil(() => game.Run("show").Contains("TitleText: \"Error\""), 2f), game.Run("show"));
			Assert.Contains(Currency + "TownPointLabel: \"500\"", game.Run("show"));
			// Both the label and the server still show the starting 500 town points.
			Assert.Equal(500, game.Server.FindAccount("alice").TownPoints);
		}
	}

	[Fact]
	public void RedeemingAnUnknownCodeTellsItIsNotValid()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			// A 20-character code passes the client's length check, so it reaches the server. The
			// 9-character "SHORTCODE" in ARedeemCodeOfTheWrongLengthIsNotSent is refused before it
			// is sent.
			Redeem(game, "ABCDEFGHIJ0123456789");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("MessageText: \"This code is not valid.\""), 5f), game.Run("show"));
		}
	}

	[Fact]
	public void NameChangeChecksThenRenamesTheAccount()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			// Unlike AVoluntaryNameChangeIsBoughtFromTheStore, this test seeds Add(23, 0, 1)
			// first, and the action button then renames directly instead of offering the store.
			game.Server.FindAccount("alice").Add(23, 0, 1);
			EnterHome(game);
			CheckNewName(game, "carol");
			// The action button becomes enabled once the server has accepted the checked name.
			Assert.True(game.WaitUntil(() => !game.Run("show").Contains("nameChangePrefab(Clone)/actionButton [button] (disabled)"), 5f), game.Run("show"));
			game.Run("call ShopController/nameChangePrefab(Clone)/actionButton.OnPointerClick null");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("MessageText: \"Your name is now carol.\""), 5f), game.Run("show"));
			Assert.Equal("carol", GlobalServiceLocator.UserService.UserInfo.Username);
			// The new name is checked on both sides: in the client's user info and as a server
			// account.
			Assert.NotNull(game.Server.FindAccount("carol"));
		}
	}

	// A refer-a-friend reward is not sold: pressing it shows how to earn it.
	[Fact]
	public void AReferAFriendItemOpensItsPopup()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			PressShopItem(game, "Lobby icons", "Grim");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("xmlAssetPopupPrefab(Clone)/Body: \"Bring friends to the town to earn this reward.\""), 5f), game.Run("show"));
		}
	}

	// Without a name change owned, the popup's Buy hands the name change's product to the store.
	[Fact]
	public void AVoluntaryNameChangeIsBoughtFromTheStore()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			CheckNewName(game, "carol");
			Assert.True(game.WaitUntil(() => !game.Run("show").Contains("nameChangePrefab(Clone)/actionButton [button] (disabled)"), 5f), game.Run("show"));
			game.Run("call ShopController/nameChangePrefab(Clone)/actionButton.OnPointerClick null");
			Assert.Contains("Prefab(Clone)/TitleText: \"Buy a name change\"", game.Run("show"));
			// JobHarness.Log gives the text logged while its action runs. The store's line names
			// product name_change with quantity 1.
			Assert.Contains("NullStore - PurchaseProduct name_change x 1", JobHarness.Log(() => game.Run("call DialogController.HandleClickButton1")));
		}
	}

	[Fact]
	public void AchievementsShowWhichAreEarned()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			// The test expects achievement 1 to be the one titled "First win", whose unearned
			// overlay must then be hidden.
			game.Server.FindAccount("alice").Achievements.Add(1);
			EnterHome(game);
			game.Run("call HomeSceneController.AchievementsHandler");
			AchievementsContentItem firstWin = null;
			// The assignment inside the lambda keeps the found item for the assertion after the
			// wait. Each retry searches again until the item exists.
			Assert.True(game.WaitUntil(() => (firstWin = System.Array.Find(Object.FindObjectsOfType<AchievementsContentItem>(), i => i.titleText.text == "First win")) != null, 5f), game.Run("show"));
			Assert.False(firstWin.unearnedOverlay.gameObject.activeSelf);
			// A genre opens the list of its roles.
			game.Run("wait 0.1");
			// All genre rows share this path, so the first genre is the one opened.
			game.Run("call AchievementsViewController/categoryPanel/ItemContainer/genreListItemTemplate(Clone)/genreButton.OnPointerClick null");
			Assert.Contains("genreListItemTemplate(Clone)/ItemContainer/roleButtonTemplate(Clone)/roleName: \"General\"", game.Run("show"));
		}
	}

	[Fact]
	public void TheRankedProfileShowsTheServersNumbers()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			Account alice = game.Server.FindAccount("alice");
			alice.GamesPlayed = 12;
			alice.PracticeGames = 3;
			EnterHome(game);
			game.Run("call BurgerMenu/RankedProfileButton.OnPointerClick null");
			string shown = game.Run("show");
			// The labels show the server's counts over the fixed targets: 12 of 50 games and 3 of
			// 10 practice games.
			Assert.Contains("RankedProfileController/gamesUntilRankedNumLabel: \"12/50\"", shown);
			Assert.Contains("RankedProfileController/practiceGamesNumLabel: \"3/10\"", shown);
			// Without Coven, the Coven tab shows the panel that offers it.
			game.Run("wait 0.1");
			// Sets the tab's toggle directly instead of pressing it.
			game.Run("call RankedProfileController/Coven.isOn true");
			Assert.True(Object.FindObjectOfType<RankedProfileController>().noCovenPanel.activeSelf, game.Run("show"));
		}
	}

	[Fact]
	public void CauldronShowsTheServersStatus()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.FindAccount("alice").CauldronProgress = 2;
			EnterHome(game);
			// The status arrives asynchronously, so the test waits until the service holds a
			// cauldron with the seeded progress of 2.
			Assert.True(game.WaitUntil(() => GlobalServiceLocator.CauldronService.CurrentCauldron != null && GlobalServiceLocator.CauldronService.CurrentCauldron.Progress == 2, 5f));
			Assert.Equal(3, GlobalServiceLocator.CauldronService.CurrentCauldron.ProgressTarget);
		}
	}

	// The status that comes again during the cauldron's wait (it is opened and left twice) asks for the status once
	// when the wait ends, not once for each status.
	[Fact]
	public void CauldronWaitEndsWithOneStatusRequest()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			// A cooldown 60 seconds in the future keeps the cauldron waiting while it is opened
			// and left.
			game.Server.FindAccount("alice").CauldronCooldownUntil = System.DateTime.UtcNow.AddSeconds(60);
			EnterHome(game);
			for (int i = 0; i < 2; i++)
			{
				game.Run("call HomeSceneController.CauldronHandler");
				game.WaitUntil(() => false, 0.3f);
				game.Run("call HomeSceneController.BackHandler");
			}
			// The returned function counts the matching requests; it is read again after each
			// wait.
			System.Func<int> requests = RoleJobTests.Received(game, "RequestCauldronStatus ");
			Assert.True(game.WaitUntil(() => requests() > 0, 30f), "no status request when the wait ended");
			game.WaitUntil(() => false, 0.5f);
			// After a further half second the count must still be exactly one.
			Assert.Equal(1, requests());
		}
	}

	[Fact]
	public void ChoosingACharacterAndAPetIsSentAndKept()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			Account alice = game.Server.FindAccount("alice");
			alice.Add(1, 1, 1);
			EnterHome(game);
			game.Run("call HomeSceneController.CustomizationHandler");
			Choose(game, "Character", "Townswoman");
			Choose(game, "Pet", "No pet");
			// Leaving the customization view saves the choice.
			game.Run("call HomeSceneController.BackHandler");
			// Selections is comma-separated, and its first field holds the character.
			Assert.True(game.WaitUntil(() => alice.Selections.Split(',')[0] == "1", 5f), alice.Selections);

			// Restarting and logging in again shows the choice coming back from the server, not
			// from the earlier session.
			game.Restart();
			game.LogIn("alice", "secret");
			Assert.Equal(1, GlobalServiceLocator.UserService.Selections.character);
			// The test expects -2 as the pet value for "No pet".
			Assert.Equal(-2, GlobalServiceLocator.UserService.Selections.pet);
		}
	}

	// Presses a customization menu button twice (the second press opens its choices), types the item's name into the
	// filter, which leaves it and the random choice (it has no name), and picks it.
	private static void Choose(JobHarness game, string type, string item)
	{
		string button = "CustomizationViewController/customizationMenuListController/" + type + ".OnPointerClick null";
		game.Run("call " + button);
		// Half a second between the two presses, before the second one opens the choices.
		game.Run("wait 0.5");
		game.Run("call " + button);
		string popup = "CustomizationViewController/customizationSelectionPopupPrefab(Clone)/";
		game.Run("call " + popup + "filterTextInput.text \"" + item + "\"");
		string toggle = popup + "grid/" + item + "/toggle";
		Assert.True(game.WaitUntil(() =>
		{
			string shown = game.Run("show");
			// The wait holds only when the item's toggle shows off and every other grid toggle
			// belongs to the item or to the Random entry, that is, once the filter has finished
			// narrowing.
			return shown.Contains(toggle + " [toggle off]") &&
				shown.Split('\n').Where(l => l.StartsWith(popup + "grid/") && l.Contains("[toggle")).All(l => l.StartsWith(toggle) || l.Contains("/Random "));
		}, 5f), game.Run("show"));
		// The target is quoted because item names can contain spaces, as "No pet" does.
		game.Run("call \"" + toggle + ".isOn\" true");
		game.Run("call CustomizationSelectionPopupController.OnClickClose");
		game.Run("wait 0.2");
	}

	// Rules and error paths the jobs rest on.

	[Fact]
	public void LogInWithAnEmptyFieldAsksForBothWithoutConnecting()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Run("call LoginSceneController/LoginPanel/UsernameField.text alice");
			// Only the account name is filled in; the password stays empty.
			game.Run("call LoginSceneController.HandleClickLogin");
			Assert.Contains("MessageText: \"Enter your account name and password.\"", game.Run("show"));
			game.Run("wait 0.5");
			// The account is still offline after half a second, so no login reached the server.
			Assert.False(game.Server.FindAccount("alice").IsOnline);
		}
	}

	// A registration that names a referrer earns it an award, which its Home shows at its next login, with the points.
	[Fact]
	public void ReferrerSeesItsAwardAtItsNextLogin()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			// The referrer is passed unquoted, like the other fields.
			Register(game, "bobby", "hunter22", "hunter22", "bobby@example.org", "alice");
			Assert.True(game.WaitUntil(() => game.Server.FindAccount("bobby") != null, 10f), "the server made no account");
			CloseRegistrationAfterIt(game);
			EnterHome(game);
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("referAFriendPopup(Clone)/TownPointAwardText: \"100\""), 10f), game.Output.ToString());
			string home = game.Run("show");
			// 600 is the starting 500 plus the 100-point award.
			Assert.Contains(Currency + "TownPointLabel: \"600\"", home);
			Assert.Contains("UnlockedText: \"You unlocked Grim.\"", home);
		}
	}

	[Fact]
	public void RegistrationWithMismatchedPasswordsIsRefusedBeforeSending()
	{
		using (JobHarness game = new JobHarness())
		{
			// "hunter23" differs from "hunter22", so the form must refuse to send.
			Register(game, "bobby", "hunter22", "hunter23", "bobby@example.org");
			Assert.Contains("MessageText: \"The passwords do not match.\"", game.Run("show"));
			game.Run("wait 0.5");
			// No account half a second later: the request was never sent.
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
			// The existing account keeps its password, so the refused registration changed
			// nothing.
			Assert.Equal("secret", game.Server.FindAccount("alice").Password);
			// The form can be sent again.
			Assert.DoesNotContain("SubmitButton [button] (disabled)", game.Run("show"));
		}
	}

	[Fact]
	public void ATakenNameIsReportedAndCannotBeTaken()
	{
		// Two accounts, so the second one's name is already taken when it is checked.
		using (JobHarness game = new JobHarness("alice:secret", "bob:pw"))
		{
			game.Server.FindAccount("alice").Add(23, 0, 1);
			EnterHome(game);
			CheckNewName(game, "bob");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("instructionText: \"This name is taken.\""), 5f), game.Run("show"));
			Assert.Contains("nameChangePrefab(Clone)/actionButton [button] (disabled)", game.Run("show"));
		}
	}

	[Fact]
	public void ARedeemCodeOfTheWrongLengthIsNotSent()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			EnterHome(game);
			List<string> received = new List<string>();
			// Every server request line is collected. The lock guards the list, since the logger
			// may add lines while the test reads them.
			game.Server.Logger = line => { lock (received) received.Add(line); };
			Redeem(game, "SHORTCODE");
			Assert.Contains("MessageText: \"The code has the wrong length.\"", game.Run("show"));
			game.Run("wait 0.5");
			// No logged request mentions RedeemCode.
			lock (received) Assert.DoesNotContain(received, l => l.Contains("RedeemCode"));
		}
	}

	[Fact]
	public void ARememberedLoginLogsInAfterARestart()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Run("call LoginSceneController/LoginPanel/RememberMe.isOn true");
			game.LogIn("alice", "secret");
			game.Restart();
			// After the restart the account name field comes back filled in. The Login press that
			// follows types no password and still reaches Home.
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("LoginSceneController/LoginPanel/UsernameField [input] \"alice\""), 5f), game.Run("show"));
			game.Run("call LoginSceneController.HandleClickLogin");
			Assert.True(game.WaitForScene("Home"), game.Run("show"));
		}
	}
}
