/*
 * Defines the shop's category and item records and the abstract types for the shop service and the
 * store below it. IShopService loads the catalogue from XML, returns categories and item data by
 * category type and id, and starts store purchases, promo purchases and code redemption. A derived
 * class reports purchase attempts and results through two public delegate fields, which it invokes
 * via protected helpers. IStore is the lower layer that registers and buys products, including
 * products added at runtime whose callbacks report Unity IAP's InitializationFailureReason on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.Purchasing;

namespace Shop
{
	public class Category
	{
		public CategoryType Type;
		public string Id;
		public string Name;
		public bool ManualSort;
		public int MaxQuantity;
		/// <summary>
		/// A new category lays out a 5 by 2 grid at item scale 1 unless these fields are changed
		/// after construction.
		/// </summary>
		public int Columns = 5;
		public int Rows = 2;
		public float ItemScale = 1f;
		public SalemLWF.FitBehavior PreviewFitBehavior;
		public SalemLWF.FitBehavior FitBehavior;

        public Category(CategoryType type, string name)
		{
			Type = type;
			Name = name;
		}
	}

    public class CommonItemData
    {
        public string Name;
        public int id;
        public int ManualSortId;

        public int FreeCurrency;
        public string FreeProductId;

        public float USD;
        public int PaidCurrency;
        public string PaidProductId;
        public string USDProductId;
        public bool IsPack;
        public int PackId;
        public bool IsConsumable;
        public int PaidCurrencyValue;
        public bool IsReferAFriend;
        public int ReferralsNeeded;
        public int PromotionalItemType;
        public CategoryType ItemCategoryType;

        public XmlAsset.AssetList XMLAssetList;
        /// <summary>
        /// Starts as an empty list, so images can be added without a null check.
        /// </summary>
        public List<string> Images = new List<string>();
        
        public bool IsHorizontalLayout;

        public bool ApplyXmlSizeAndPositioning = true;

        public string PreviewLWFName;
        public string PreviewLWFAnimation;
        public string LWFName;
        public string LWFAnimation;
        public SalemLWF.FitBehavior PreviewFitBehavior;
        public SalemLWF.FitBehavior FitBehavior;
    }
}

public abstract class IShopService : ILoaded<XmlDocument>
{

    #region To be handled by Shop

    /// <summary>
    /// These are public delegate fields rather than events, so outside code can replace them with =
    /// and discard other handlers. They start as no-op lambdas, so invoking them does not hit null
    /// unless someone assigns null.
    /// </summary>
    public System.Action<Shop.CommonItemData, int> OnProductPurchaseAttempt = (a, b) => { };
    public System.Action<ProductPurchaseResult> OnProductPurchaseResult = (a) => { };

    #endregion

    protected void RaiseOnProductPurchaseAttempt(Shop.CommonItemData data, int quantity)
    {
        OnProductPurchaseAttempt(data, quantity);
    }

    protected void RaiseOnProductPurchaseResult(ProductPurchaseResult info)
    {
        OnProductPurchaseResult(info);
    }

    public abstract void Load(XmlDocument data);

    public abstract void PurchaseStoreProduct(string productId, int quantity);

    public abstract void PurchasePromo(string productId, int quantity);

    /// <summary>
    /// Overloaded: with no argument it returns a list of categories, and with a CategoryType it
    /// returns a single category.
    /// </summary>
    public abstract List<Shop.Category> GetCategory();

    public abstract Shop.Category GetCategory(Shop.CategoryType category);

    public abstract Shop.CommonItemData GetCommonData(Shop.CategoryType cat, int id);

    /// <summary>
    /// Returns the items of one category in a dictionary keyed by int.
    /// </summary>
    public abstract Dictionary<int, Shop.CommonItemData> GetCommonData(Shop.CategoryType cat);

    public abstract void Redeem(string code);

    public abstract void SetUsername(string username);

    public abstract void SetEnvironment(string environment);

    public abstract Shop.CategoryType ConvertProductItemTypeToShopCategoryType(ProductItem.ItemType productItemType);
}

public abstract class IStore
{
    public abstract void AddProduct(string productId, bool isConsumable);

    public abstract void PurchaseProduct(string productId, int quantity);

    public abstract void Initialize();

    public abstract void SetUsername(string username);

    public abstract void SetEnvironment(string environment);

    /// <summary>
    /// Unlike AddProduct, reports its outcome through the onSuccess or onFail callback.
    /// </summary>
    public abstract void AddProductRuntime(string productId, bool isConsumable, System.Action onSuccess, System.Action<InitializationFailureReason> onFail);
}
