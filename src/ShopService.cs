/*
 * Builds the shop catalogue from an XML document and routes purchase requests. Load deserializes
 * the document through ShopXML and turns each category entry into a Shop.Category. It then runs
 * one loader per item kind. Each loader fills a dictionary of items keyed by id for its category
 * and registers the item's product ids in a lookup map, passing USD product ids on to the store.
 * Promotion ids are then added to the store, and the store is initialized last. A purchase goes
 * either to the server as a message or to the store, depending on which product ids the item
 * carries. Server results come back through the registered callback and are raised as events.
 */
using UnityEngine;
using Server;
using MessageType = Server.MessageType;
using BaseMessage = Server.BaseMessage;
using Client;
using Client.Home;
using System.IO;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// The Shop Service 
/// </summary>
public class ShopService : IShopService
{
#region Internal_Variables

	/// <summary>
	/// Enabled or disabled in the constructor from the profile's shop debug flag; every Log call
	/// below goes through it.
	/// </summary>
	private BMG.IServiceLogger Logger;
	/// <summary>
	/// The categories that the shop will use for its menu list | categories correspond to the first CommonItemData list index
	/// </summary>
	private	List<Shop.Category>	shopCategories_ = new List<Shop.Category>();
	/// <summary>
	/// Data for each category within the shop
	/// </summary>
	private Dictionary<Shop.CategoryType, Dictionary<int, Shop.CommonItemData>> commonData_ = new Dictionary<Shop.CategoryType, Dictionary<int, Shop.CommonItemData>>();
	/// <summary>
	/// Maps StoreIds to CommonItemData
	/// </summary>
	private Dictionary<string, Shop.CommonItemData> productIdMap_ = new Dictionary<string, Shop.CommonItemData>();
	/// <summary>
	/// The network service used to send messages to the server when the shop makes a request
	/// </summary>
	private INetworkService	networkService_;

	/// <summary>
	/// Platform store taken from the config. During Load it receives every USD product id and every
	/// promotion id, and it handles real-money and promotion purchases.
	/// </summary>
	private IStore store_;
#endregion
#region ServiceMethods

	/// <summary>
	/// Constructor that sets the store, logger and network service
	/// </summary>
	/// <param name="networkService"></param>
	/// <param name="profile"></param>
	/// <param name="config"></param>
	/// <param name="logger"></param>
	public ShopService(INetworkService networkService, SharedInfoProfile profile, PlatformConfig config, BMG.IServiceLogger logger) {
		store_ = config.Store;
		Logger = logger;
		Logger.IsEnabled = profile.ShopDebugEnabled;

		networkService_ = networkService;
		// Server-side purchase results arrive later through this callback; PurchaseStoreProduct
		// only sends the request.
		networkService_.RegisterCallback(MessageType.ProductPurchaseResult, HandleServerProductPurchaseResult);
	}

	/// <summary>
	/// Rebuilds the whole catalogue from the document. The loaders read each section's array
	/// directly, so a section missing from the XML leaves its wrapper null and makes Load throw a
	/// NullReferenceException.
	/// </summary>
	public override void Load(XmlDocument doc) {
		// Cleared because each loader adds its category key with Dictionary.Add, which would throw
		// an ArgumentException on a second Load if the old keys were still present.
		commonData_.Clear();

		// Load shop.
		ShopXML.Shop shop = ShopXML.Load(doc);

		// Flatten the XML into a more optimized layout.
		Logger.Log("shop loaded "+shop);
		// Replaced with a new list rather than cleared, so a list handed out earlier by
		// GetCategory() keeps its old contents.
		shopCategories_ = new List<Shop.Category>();
		foreach (ShopXML.ShopCategory c in shop.categories) {
			// The XML type number is cast straight to CategoryType, so it must match the enum's
			// values.
			Shop.Category cItem = new Shop.Category((Shop.CategoryType)c.Type, c.Name);
			cItem.ItemScale = c.ItemScale;
			cItem.MaxQuantity = c.MaxQuantity;
			// Missing or non-positive grid sizes fall back to 5 columns by 2 rows. For example,
			// columns="0" or an absent attribute gives 5, while columns="4" stays 4.
			cItem.Columns = (c.Columns > 0) ? (c.Columns) : (5);
			cItem.Rows = (c.Rows > 0) ? (c.Rows) : (2);
			cItem.ManualSort = c.ManualSort;
			cItem.FitBehavior = (SalemLWF.FitBehavior)c.FitBehavior;
			cItem.PreviewFitBehavior = (SalemLWF.FitBehavior)c.PreviewFitBehavior;
			shopCategories_.Add(cItem);
		}
		// Categories must be built before the item loaders run. The character, pet, death
		// animation and taunt loaders look up their category by type to copy its fit behaviours,
		// and a missing category for one of those types makes that loader throw.
		LoadCharacterData(shop.shopCharacters.Characters);
		LoadPetData(shop.shopPets.Pets);
		LoadBackgroundData(shop.shopBackgrounds.Backgrounds);
		LoadHouseData(shop.shopHouses.Houses);
		LoadLobbyIconData(shop.shopLobbyIcons.LobbyIcons);
		LoadDeathAnimationData(shop.shopDeathAnimations.DeathAnimations);
		LoadScrollData(shop.shopScrolls.Scrolls);
		LoadTauntData(shop.shopTaunts.Taunts);
		LoadPackData(shop.shopPacks.Packs);
		LoadCurrencyData(shop.shopCurrencyItems.CurrencyItems);
		LoadAccountItems(shop.shopAccountItems.AccountItems);
		LoadPotionItems(shop.shopPotions.Potions);
		
		// Promotions get no catalogue entry; they are only registered with the store, always as
		// non-consumable.
		foreach (var promoId in shop.PromotionIds)
		{
			store_.AddProduct(promoId, false);
		}
		// Called after every AddProduct call from the loaders and the promotion loop, so the store
		// starts with the full product list.
		store_.Initialize();
	}

	/// <summary>
	/// Copies the fields shared by all item kinds, and each loader then adds the fields for its own
	/// kind. Name must not be null, since ToString is called on it.
	/// </summary>
	private Shop.CommonItemData CreateShopItem(ShopXML.ShopItem shopXmlItem)
	{
		return new Shop.CommonItemData
		{
			Name = shopXmlItem.Name.ToString(),
			id = shopXmlItem.id,
			ManualSortId = shopXmlItem.ManualSortId,
			FreeCurrency = shopXmlItem.FreeCurrency,
			PaidCurrency = shopXmlItem.PaidCurrency,
			FreeProductId = shopXmlItem.FreeProductId,
			PaidProductId = shopXmlItem.PaidProductId,
			USD = shopXmlItem.USD,
			USDProductId = shopXmlItem.USDProductId,
			IsReferAFriend = shopXmlItem.IsReferAFriend,
			ReferralsNeeded = shopXmlItem.ReferralsNeeded,
			IsPack = shopXmlItem.IsPack,
			PackId = shopXmlItem.PackId,
			IsConsumable = shopXmlItem.Consumable,
			PromotionalItemType = shopXmlItem.PromotionalItemType,
			XMLAssetList = shopXmlItem.XmlAssetList,
			ApplyXmlSizeAndPositioning = shopXmlItem.ApplyXmlSizeAndPositioning,
			IsHorizontalLayout = shopXmlItem.IsHorizontalLayout,
		};
	}

	/// <summary>
	/// Images holds the day file at index 0 and the night file at index 1.
	/// </summary>
	private void LoadHouseData(ShopXML.House[] houses) {
		commonData_.Add(Shop.CategoryType.House, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in houses) {
			var item = CreateShopItem(shopXmlItem);
			item.Images.Add(shopXmlItem.DayFile);
			item.Images.Add(shopXmlItem.NightFile);
			item.ItemCategoryType = Shop.CategoryType.House;

			// Dictionary.Add throws on a repeated key, so item ids must be unique within each
			// category; the same holds in every loader.
			commonData_[Shop.CategoryType.House].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Houses.", commonData_[Shop.CategoryType.House].Count);
	}

	/// <summary>
	/// Characters use one file for both preview and full display, both playing TopIdle, and take
	/// their fit behaviours from the Character category.
	/// </summary>
	private void LoadCharacterData(ShopXML.Character[] characters) {
		Shop.CategoryType type = Shop.CategoryType.Character;
		Shop.Category category = GetCategory(type);
		commonData_.Add(type, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in characters) {
			var item = CreateShopItem(shopXmlItem);
			item.PreviewLWFName = shopXmlItem.File;
			item.PreviewLWFAnimation = "TopIdle";
			item.LWFName = shopXmlItem.File;
			item.LWFAnimation = "TopIdle";
			item.ItemCategoryType = type;
			item.FitBehavior = category.FitBehavior;
			item.PreviewFitBehavior = category.PreviewFitBehavior;
			commonData_[type].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Characters.", commonData_[type].Count);
	}

	/// <summary>
	/// Same layout as characters: one file, TopIdle for preview and full display, and fit
	/// behaviours copied from the Pet category.
	/// </summary>
	private void LoadPetData(ShopXML.Pet[] pets) {
		Shop.CategoryType type = Shop.CategoryType.Pet;
		Shop.Category category = GetCategory(type);
		commonData_.Add(Shop.CategoryType.Pet, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in pets) {
			var item = CreateShopItem(shopXmlItem);
			item.PreviewLWFName = shopXmlItem.File;
			item.PreviewLWFAnimation = "TopIdle";
			item.LWFName = shopXmlItem.File;
			item.LWFAnimation = "TopIdle";
			item.ItemCategoryType = type;
			item.FitBehavior = category.FitBehavior;
			item.PreviewFitBehavior = category.PreviewFitBehavior;
			commonData_[type].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Pets.", commonData_[type].Count);
	}

	/// <summary>
	/// Built like houses, with the day image first and the night image second.
	/// </summary>
	private void LoadBackgroundData(ShopXML.Background[] backgrounds) {
		commonData_.Add(Shop.CategoryType.Background, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in backgrounds) {
			var item = CreateShopItem(shopXmlItem);
			item.Images.Add(shopXmlItem.DayFile);
			item.Images.Add(shopXmlItem.NightFile);
			item.ItemCategoryType = Shop.CategoryType.Background;

			commonData_[Shop.CategoryType.Background].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Backgrounds.", commonData_[Shop.CategoryType.Background].Count);
	}

	/// <summary>
	/// Icons, like scrolls, carry a single image file in Images.
	/// </summary>
	private void LoadLobbyIconData(ShopXML.LobbyIcon[] icons) {
		commonData_.Add(Shop.CategoryType.LobbyIcon, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in icons) {
			var item = CreateShopItem(shopXmlItem);
			item.Images.Add(shopXmlItem.File);
			item.ItemCategoryType = Shop.CategoryType.LobbyIcon;
			commonData_[Shop.CategoryType.LobbyIcon].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Icons.", commonData_[Shop.CategoryType.LobbyIcon].Count);
	}

	/// <summary>
	/// The animation name comes from each entry's DeathAnimationName rather than a fixed name, and
	/// is used for both preview and full display.
	/// </summary>
	private void LoadDeathAnimationData(ShopXML.DeathAnimation[] deathAnimations) {
		Shop.CategoryType type = Shop.CategoryType.DeathAnimation;
		Shop.Category category = GetCategory(type);
		commonData_.Add(Shop.CategoryType.DeathAnimation, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in deathAnimations) {
			var item = CreateShopItem(shopXmlItem);
			item.PreviewLWFName = shopXmlItem.File;
			item.PreviewLWFAnimation = shopXmlItem.DeathAnimationName;
			item.LWFName = shopXmlItem.File;
			item.LWFAnimation = shopXmlItem.DeathAnimationName;
			item.ItemCategoryType = type;
			item.FitBehavior = category.FitBehavior;
			item.PreviewFitBehavior = category.PreviewFitBehavior;
			commonData_[type].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Death Animations.", commonData_[type].Count);
	}

	private void LoadScrollData(ShopXML.Scroll[] scrolls) {
		commonData_.Add(Shop.CategoryType.Scroll, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in scrolls) {
			var item = CreateShopItem(shopXmlItem);
			item.Images.Add(shopXmlItem.File);
			item.ItemCategoryType = Shop.CategoryType.Scroll;
			commonData_[Shop.CategoryType.Scroll].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Scrolls.", commonData_[Shop.CategoryType.Scroll].Count);
	}

	/// <summary>
	/// Taunts play Preview in the small preview and FullPreview in the full view, both from the
	/// same file.
	/// </summary>
	private void LoadTauntData(ShopXML.Taunt[] taunts) {
		Shop.CategoryType type = Shop.CategoryType.Taunt;
		Shop.Category category = GetCategory(type);
		commonData_.Add(Shop.CategoryType.Taunt, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in taunts) {
			var item = CreateShopItem(shopXmlItem);
			item.PreviewLWFName = shopXmlItem.File;
			item.PreviewLWFAnimation = "Preview";
			item.LWFName = shopXmlItem.File;
			item.LWFAnimation = "FullPreview";
			item.ItemCategoryType = type;
			item.FitBehavior = category.FitBehavior;
			item.PreviewFitBehavior = category.PreviewFitBehavior;
			commonData_[type].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Taunts.", commonData_[type].Count);
	}

	/// <summary>
	/// Currency purchases are stored under the TownPoints category, and only this loader copies
	/// PaidCurrencyValue.
	/// </summary>
	private void LoadCurrencyData(ShopXML.CurrencyItem[] currencyItems) {
		commonData_.Add(Shop.CategoryType.TownPoints, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in currencyItems) {
			var item = CreateShopItem(shopXmlItem);
			item.XMLAssetList = shopXmlItem.XmlAssetList;
			item.ItemCategoryType = Shop.CategoryType.TownPoints;
			item.PaidCurrencyValue = shopXmlItem.PaidCurrencyValue;
			commonData_[Shop.CategoryType.TownPoints].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Currency Items.", commonData_[Shop.CategoryType.TownPoints].Count);
	}

	/// <summary>
	/// Packs, account items and potions have no file fields; their visuals come only from the XML
	/// asset list.
	/// </summary>
	private void LoadPackData(ShopXML.Pack[] packs) {
		commonData_.Add(Shop.CategoryType.Pack, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in packs) {
			var item = CreateShopItem(shopXmlItem);
			item.XMLAssetList = shopXmlItem.XmlAssetList;
			item.ItemCategoryType = Shop.CategoryType.Pack;
			commonData_[Shop.CategoryType.Pack].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Packs.", commonData_[Shop.CategoryType.Pack].Count);
	}

	private void LoadAccountItems(ShopXML.AccountItem[] accountItems) {
		commonData_.Add(Shop.CategoryType.Account, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in accountItems) {
			var item = CreateShopItem(shopXmlItem);
			item.XMLAssetList = shopXmlItem.XmlAssetList;
			item.ItemCategoryType = Shop.CategoryType.Account;
			commonData_[Shop.CategoryType.Account].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Account Items.", commonData_[Shop.CategoryType.Account].Count);
	}

	private void LoadPotionItems(ShopXML.Potion[] potionItems) {
		commonData_.Add(Shop.CategoryType.Potion, new Dictionary<int, Shop.CommonItemData>());
		foreach (var shopXmlItem in potionItems) {
			var item = CreateShopItem(shopXmlItem);
			item.XMLAssetList = shopXmlItem.XmlAssetList;
			item.ItemCategoryType = Shop.CategoryType.Potion;
			commonData_[Shop.CategoryType.Potion].Add(item.id, item);
			MapProductId(item);
		}
		Logger.LogFormat("Loaded {0} Potion Items.", commonData_[Shop.CategoryType.Potion].Count);
	}

	/// <summary>
	/// Indexes an item under each non-empty product id it has, so PurchaseStoreProduct can find it
	/// by any of them. The first item registered under an id keeps it, and a later item with the
	/// same id is skipped. Only USD ids are passed to the store, together with the item's
	/// consumable flag.
	/// </summary>
	private void MapProductId(Shop.CommonItemData item)
	{
		if (!string.IsNullOrEmpty(item.FreeProductId) && !productIdMap_.ContainsKey(item.FreeProductId)) {
			productIdMap_.Add(item.FreeProductId, item);
		}
		if (!string.IsNullOrEmpty(item.PaidProductId) && !productIdMap_.ContainsKey(item.PaidProductId)) {
			productIdMap_.Add(item.PaidProductId, item);
		}
		if (!string.IsNullOrEmpty(item.USDProductId) && !productIdMap_.ContainsKey(item.USDProductId)) {
			productIdMap_.Add(item.USDProductId, item);
			store_.AddProduct(item.USDProductId, item.IsConsumable);
		}
	}

	/// <summary>
	/// Purchases a promotion from the store by product ID
	/// </summary>
	/// <param name="productId">Product identifier</param>
	/// <param name="quantity">Quantity that was requested</param>
	public override void PurchasePromo(string productId, int quantity) {
		// Promotions bypass the product map. The attempt event is raised with no item data and a
		// quantity of 0 before the store is called.
		if (string.IsNullOrEmpty(productId) == false) {
			RaiseOnProductPurchaseAttempt(null, 0);
			store_.PurchaseProduct(productId, quantity);
		}
		else {
			Logger.LogWarningFormat("Unknown Product Id: {0}", productId);
		}
	}

	/// <summary>
	/// Routing depends on which ids the item has, not on which id was passed. Any free or paid id
	/// sends the request to the server, and only an item with just a USD id goes to the store. For
	/// an item with PaidProductId "p" and USDProductId "u", calling with "u" still sends a server
	/// message carrying "u".
	/// </summary>
	public override void PurchaseStoreProduct(string productId, int quantity) {
		if (productIdMap_.ContainsKey(productId)) {
			Shop.CommonItemData itemData = productIdMap_[productId];
			if (string.IsNullOrEmpty(itemData.FreeProductId) == false ||
				string.IsNullOrEmpty(itemData.PaidProductId) == false) {
				RaiseOnProductPurchaseAttempt(itemData, quantity);
				networkService_.SendMessage(new PurchaseProductMessage(productId, quantity));
			}
			else if (string.IsNullOrEmpty(itemData.USDProductId) == false) {
				RaiseOnProductPurchaseAttempt(itemData, quantity);
				store_.PurchaseProduct(productId, quantity);
			}
		}
		else {
			Logger.LogWarningFormat("Unknown Product Id: {0}", productId);
		}
	}

	/// <summary>
	/// The code is sent to the server as given, with no local check.
	/// </summary>
	public override void Redeem(string code) {
		networkService_.SendMessage(new RedeemCodeMessage(code));
	}

	/// <summary>
	/// Registered in the constructor only for ProductPurchaseResult messages, which is what makes
	/// this cast valid.
	/// </summary>
	protected void HandleServerProductPurchaseResult(BaseMessage msg) {
		var pmsg = (ProductPurchaseResultMessage)msg;
		RaiseOnProductPurchaseResult(pmsg.Result);
	}

   	public override void SetUsername(string username) {
        store_.SetUsername(username);
    }

    public override void SetEnvironment(string environment) {
        store_.SetEnvironment(environment);
    }
#endregion
#region ServerCallbackHandlers

	/// <summary>
	/// AccountItem and AccountFeature both map to Account, and Currency maps to TownPoints.
	/// Promotion has no shop category, so, like any unlisted value, it logs a warning and returns
	/// Undefined.
	/// </summary>
	public override Shop.CategoryType ConvertProductItemTypeToShopCategoryType(ProductItem.ItemType productItemType) {
		switch (productItemType) {
		case ProductItem.ItemType.AccountItem:
		case ProductItem.ItemType.AccountFeature:
			return Shop.CategoryType.Account;
		case ProductItem.ItemType.Background:
			return Shop.CategoryType.Background;
		case ProductItem.ItemType.Character:
			return Shop.CategoryType.Character;
		case ProductItem.ItemType.DeathAnimation:
			return Shop.CategoryType.DeathAnimation;
		case ProductItem.ItemType.House:
			return Shop.CategoryType.House;
		case ProductItem.ItemType.LobbyIcon:
			return Shop.CategoryType.LobbyIcon;
		case ProductItem.ItemType.Pack:
			return Shop.CategoryType.Pack;
		case ProductItem.ItemType.Pet:
			return Shop.CategoryType.Pet;
		case ProductItem.ItemType.Potion:
			return Shop.CategoryType.Potion;
		case ProductItem.ItemType.Scroll:
			return Shop.CategoryType.Scroll;
		case ProductItem.ItemType.Taunt:
			return Shop.CategoryType.Taunt;
		case ProductItem.ItemType.Currency:
			return Shop.CategoryType.TownPoints;
		case ProductItem.ItemType.Promotion:
		default:
			Debug.LogWarningFormat("Unrecognized ProductItem.ItemType: {0}", productItemType);
			return Shop.CategoryType.Undefined;
		}
	}

	/// <summary>
	/// Returns the live list, not a copy; Load swaps in a new instance on each call.
	/// </summary>
	public override List<Shop.Category> GetCategory() {
		return shopCategories_;
	}

	/// <summary>
	/// Returns null when no loaded category has the given type.
	/// </summary>
	public override Shop.Category GetCategory(Shop.CategoryType id) {
		return shopCategories_.Find(a => a.Type == id);
	}

	/// <summary>
	/// Throws KeyNotFoundException if the category was not loaded or the id is not in it.
	/// </summary>
	public override Shop.CommonItemData GetCommonData(Shop.CategoryType cat, int id) {
		return commonData_[cat][id];
	}

	public override Dictionary<int, Shop.CommonItemData> GetCommonData(Shop.CategoryType cat) {
		return commonData_[cat];
	}
#endregion
}
