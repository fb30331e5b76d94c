// Stand-in for the Home scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		// The purchase popup prefab that the shop, the live tiles, the scroll list and the Town Points offer all use: its
		// price buttons, its quantity field, and the premium popup that it opens.
		private const string PurchasePopup = "prefab {PurchaseButtons: {" +
			"TownPoints: new TownPoints <ShopPurchaseButtonController, Button> {Button.onClick += @..HandleClickPurchaseButton(1)}, " +
			"USD: new USD <ShopPurchaseButtonController, Button> {Button.onClick += @..HandleClickPurchaseButton(2)}, " +
			"MeritPoints: new MeritPoints <ShopPurchaseButtonController, Button> {Button.onClick += @..HandleClickPurchaseButton(3)}}, " +
			"QuantityInput.onValueChanged += @.HandleOnValueChanged, premiumPopupPrefab: " + PremiumPopup + "}";

		// The premium popup prefab that the account rows, the shop, its items and purchase popup, the live tiles, the mode
		// list and the ranked profile create: its buttons close it or buy through the store.
		private const string PremiumPopup = "prefab {CloseButton.onClick += @.HandleCloseButtonClick, " +
			"PremiumBuyButton.onClick += @.HandleBuyPremiumClick, CovenBuyButton.onClick += @.HandleBuyCovenClick, ComboBuyButton.onClick += @.HandleBuyBothClick}";

		// The name change popup prefab: the typed name enables Check, which asks the server; the action button renames.
		private const string NameChangePopup = "prefab {nameInputField.onValueChanged += @.OnValueChanged, " +
			"checkNameButton.onClick += @.OnCheckNameClick, actionButton.onClick += @.OnActionButtonClick}";

		public static readonly string[] HomeValues =
		{
			// The views that HomeSceneController.ShowView shows and hides; all but the starting one start hidden.
			"HomeSceneController.StartingView = Home",
			"HomeSceneController.ViewStates = {Home: {Views: [@LiveTilesController]}, GameModeSelect: {Views: [@GameModeSelectViewController]}, " +
				"Party: {Views: [@PartyViewController]}, Shop: {Views: [@ShopController]}, Customization: {Views: [@CustomizationViewController]}, " +
				"Achievements: {Views: [@AchievementsViewController]}, Statistics: {Views: [@StatisticsViewController]}, Cauldron: {Views: [@CauldronViewController]}}",
			"GameModeSelectViewController.active = false",
			"GameModeSelectViewController.ButtonPlaySolo.onClick += @GameModeSelectViewController.HandleClickPlay",
			"GameModeSelectViewController.ButtonShowMoreInfo.onClick += @GameModeSelectViewController.HandleClickMoreInfo",
			"GameModeSelectViewController.premiumPopupPrefab = " + PremiumPopup,
			"PartyViewController.active = false",
			"ShopController.active = false",
			"CustomizationViewController.active = false",
			"AchievementsViewController.active = false",
			"StatisticsViewController.active = false",
			"CauldronViewController.active = false",

			// Customization: three scroll slots, one menu button per type, the selection popup's grid.
			"CustomizationViewController.scrollButtons = [new, new, new]",
			"CustomizationViewController.accountButton.onClick += @CustomizationViewController.OnClickProfileButton",
			"CustomizationViewController.scrollsEditButton.onClick += @CustomizationViewController.OnClickScrollsEditButton",
			"CustomizationViewController.nameInput.onEndEdit += @CustomizationViewController.OnEndEdit",
			"CustomizationMenuListController.menuButtons = [" +
				"new Character {type: Character, Button.onClick += @CustomizationMenuListController.HandleButtonClick(@.)}, " +
				"new House {type: House, Button.onClick += @CustomizationMenuListController.HandleButtonClick(@.)}, " +
				"new Background {type: Background, Button.onClick += @CustomizationMenuListController.HandleButtonClick(@.)}, " +
				"new Pet {type: Pet, Button.onClick += @CustomizationMenuListController.HandleButtonClick(@.)}, " +
				"new LobbyIcon {type: LobbyIcon, Button.onClick += @CustomizationMenuListController.HandleButtonClick(@.)}, " +
				"new DeathAnimation {type: DeathAnimation, Button.onClick += @CustomizationMenuListController.HandleButtonClick(@.)}]",
			"CustomizationMenuListController.onSelect += @CustomizationViewController.OnSelectCustomizationType",
			"CustomizationViewController.customizationSelectionPopupPrefab.gridContainer.sizeDelta = (1600, 800)",
			"CustomizationViewController.customizationSelectionPopupPrefab.filterTextInput = new {onValueChanged += @..FilterText}",
			"CustomizationViewController.customizationSelectionPopupPrefab.PipLeft = new {onClick += @..HandleClickPreviousPage}",
			"CustomizationViewController.customizationSelectionPopupPrefab.PipRight = new {onClick += @..HandleClickNextPage}",
			"CustomizationViewController.customizationScrollPopupPrefab.actionButton = new {onClick += @..OnActionButtonClick}",
			"CustomizationViewController.customizationSelectionPopupPrefab.gridRendererPrefab.scrollButtonSprites = [new, new, new, new]",
			"CustomizationViewController.customizationSelectionPopupPrefab.gridRendererPrefab.otherButtonSprites = [new, new, new, new]",
			"CustomizationViewController.customizationScrollPopupPrefab.gridRendererPrefab.scrollButtonSprites = [new, new, new, new]",
			"CustomizationViewController.customizationScrollPopupPrefab.gridRendererPrefab.otherButtonSprites = [new, new, new, new]",

			// Chat boxes: the party chat's line and styles; the friend chat's lines.
			"PartyViewController.partyChatListener.ChatController.ListItemRenderers = [prefab ChatLine]",
			"PartyViewController.partyChatListener.ChatController.ChatStyles = {user: new, info: new, server: new, system: new, feedback: new, error: new}",

			// The party view's buttons, a member row's button (it opens the host's actions), the mode popup's OK and Cancel,
			// and the invite popup: a typed name enables its add button; Invite sends the invites, Cancel closes it.
			"PartyViewController.StartButton.onClick += @PartyViewController.OnClickStartGame",
			"PartyViewController.InviteButton.onClick += @PartyViewController.OnClickInviteFriends",
			"PartyViewController.GameModeSelectButton.onClick += @PartyViewController.OnClickGameMode",
			"PartyViewController.partyPlayersList.ListItemTemplate = prefab {playerButton.onClick += @.OnPlayerButtonClick}",
			"HomeSceneController.PopupController.partyGameModeSelectPopupPrefab = prefab {ButtonOK.onClick += @.HandleButtonOkayClicked, ButtonCancel.onClick += @.HandleButtonCancelClicked}",
			"HomeSceneController.PopupController.PartyInvitePopupPrefab = prefab {UserNameInputField.onValueChanged += @.SetUserInviteButtonManualEnabled, " +
				"ButtonAddUserManual.onClick += @.HandleButtonInviteUserManualClicked, ButtonInvite.onClick += @.HandleButtonInviteClicked, ButtonCancel.onClick += @.HandleButtonCloseClicked}",

			// Popups: those that are made from prefabs, and those of the scene that stay hidden until opened.
			"HomeSceneController.nameChangePopup = " + NameChangePopup,
			"HomeSceneController.purchaseResultPopup.nameChangePrefab = " + NameChangePopup,
			"CustomizationViewController.profilePopupInstance.nameChangePrefab = " + NameChangePopup,
			"HomeSceneController.referAFriendPopup = prefab",
			"HomeSceneController.purchaseResultPopup.Canvas = new",
			"CustomizationViewController.profilePopupInstance.active = false",
			"CustomizationMenuListController.selectionPopupInstance.active = false",
			"CustomizationAccountListController.CustomizationAccountListItemTemplate = prefab {buyButton.onClick += @.OnBuyButtonClicked, premiumPopupPrefab: " + PremiumPopup + "}",
			"CustomizationProfileShopItemListController.CustomizationProfileShopListItemTemplate = prefab {buyButton.onClick += @.HandleOnButtonClick, purchasePrefab: " + PurchasePopup + "}",

			// Shop: the purchase popup's buttons, one category per kind of page, the pips' group.
			"ShopController.PurchasePrefab = " + PurchasePopup,
			"LiveTilesController.purchasePrefab = " + PurchasePopup,
			"HomeSceneController.purchaseResultPopup.PurchasePaidCurrencyPrefab.PurchasePrefab = " + PurchasePopup,
			"ShopController.premiumPopupPrefab = " + PremiumPopup,
			"ShopController.DefaultCategoryController.ItemPrefab.premiumPopupPrefab = " + PremiumPopup,
			"ShopController.nameChangePrefab = " + NameChangePopup,
			"LiveTilesController.premiumPopupPrefab = " + PremiumPopup,
			"LiveTilesController.PipLeft.onClick += @LiveTilesController.HandleClickPreviousPage",
			"LiveTilesController.PipRight.onClick += @LiveTilesController.HandleClickNextPage",
			"ShopController.FilterTextInput.onValueChanged += @ShopController.FilterText",
			"ShopController.HideOwnedToggle.onValueChanged += @ShopController.HandleToggleFilterTypeHideOwned",
			"ShopController.CategoryControllers = {RedeemCode: prefab RedeemCodeCategoryController <ShopRedeemCodeCategoryController>}",
			"ShopController.PipContainer.ToggleGroup = new",
			"LiveTilesController.PipContainer.ToggleGroup = new",

			// Achievements: a genre lists its roles.
			"AchievementsViewController.categoryPanel.genreListItemTemplate = prefab <AchievementsGenreListItem, AchievementsRoleListController>",

			// The menu that opens the ranked profile and the settings; both start hidden.
			"RankedProfileController.ToggleGroup = new",
			"RankedProfileController.tabToggles = [new Classic <Toggle> {group: @RankedProfileController}, new Coven <Toggle> {group: @RankedProfileController}]",
			"RankedProfileController.active = false",
			"RankedProfileController.premiumPopupPrefab = " + PremiumPopup,
			"BurgerMenu/RankedProfileButton.Button.onClick += @RankedProfileController.SetActive(true)",
			"BurgerMenu/RankedProfileButton.Button.onClick += @RankedProfileController.Initialize",
			"SettingsController.MusicEnabledToggle.onValueChanged += @SettingsController.MusicEnabled",
			"SettingsController.SoundEffectsEnabledToggle.onValueChanged += @SettingsController.SoundEffectsEnabled",
			"SettingsController.MusicVolumeSlider.onValueChanged += @SettingsController.MusicVolume",
			"SettingsController.SoundEffectsVolumeSlider.onValueChanged += @SettingsController.SoundEffectsVolume",
			"SettingsController.ChatFilterEnabledToggle.onValueChanged += @SettingsController.ChatFilterEnabled",
			"SettingsController.HideCustomizationsEnabledToggle.onValueChanged += @SettingsController.HideCustomizationsEnabled",
			"SettingsController.ClassicSkinsOnlyEnabledToggle.onValueChanged += @SettingsController.ClassicSkinsOnlyEnabled",
			"SettingsController.HidePetsEnabledToggle.onValueChanged += @SettingsController.HidePetsEnabled",
			"SettingsController.FullscreenEnabledToggle.onValueChanged += @SettingsController.FullscreenEnabled",
			"SettingsController.active = false",
			"BurgerMenu/SettingsButton.Button.onClick += @SettingsController.SetActive(true)",
			"BurgerMenu/SettingsButton.Button.onClick += @SettingsController.InitializeDropdowns",
			"SettingsController/CloseButton.Button.onClick += @SettingsController.SetActive(false)",

			// The debug panel's fields and mode list.
			"DebugPanelController.UsernameField.onValueChanged += @DebugPanelController.Username",
			"DebugPanelController.PasswordField.onValueChanged += @DebugPanelController.Password",
			"DebugPanelController.GameModeDropdown.onValueChanged += @DebugPanelController.GameMode",
		};
	}
}
