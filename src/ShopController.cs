/*
 * Runs the shop screen: lists the categories, builds a grid controller for the chosen one, and
 * routes item clicks to purchase or promotional popups. Start waits for services, fills the
 * category list with the default selected, and shows it. Every later switch goes through
 * ShowCategory, which replaces the previous controller in a coroutine. The controller's page
 * events drive a row of pip toggles, while filter, hide-owned and sort inputs are forwarded to it.
 * Inventory and name-change results from the user service rebuild the shown category at its
 * current page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Shop;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopController : HomeViewController
{
	public Canvas ShopCanvas;

	[SerializeField]
	public ShopCategoryController DefaultCategoryController;

	public ShopCategoryPrefabDictionary CategoryControllers;

	public PurchaseProductController PurchasePrefab;

	public RectTransform FilterPanel;

	[Header("Paging")]
	public RectTransform PagingContainer;

	public RectTransform PipContainer;

	public Toggle PipPrefab;

	public float PreferredWidth = 368f;

	[Header("Category List")]
	public RectTransform ShopCategoryContainer;

	public ShopCategoryListController CategoryList;

	public ToggleGroup CategoryToggleGroup;

	public TMP_InputField FilterTextInput;

	public Toggle HideOwnedToggle;

	[Header("Popup Prefabs")]
	public XmlAssetPopup xmlAssetPopupPrefab;

	public PremiumPopupController premiumPopupPrefab;

	public NameChangePopupController nameChangePrefab;

	/// <summary>
	/// Kept here as well as on the controller, so a newly created controller can receive the
	/// current text before it loads.
	/// </summary>
	private string filterText_ = string.Empty;

	/// <summary>
	/// Category shown first by Start and marked selected in the category list.
	/// </summary>
	private Shop.CategoryType defaultCategory = Shop.CategoryType.TownPoints;

	private float gridWidth;

	/// <summary>
	/// Maps shop categories to inventory item types for GetItemCount; only these two categories are
	/// present.
	/// </summary>
	private Dictionary<Shop.CategoryType, UserItemType> categoryItemTypes_ = new Dictionary<Shop.CategoryType, UserItemType>
	{
		{
			Shop.CategoryType.Scroll,
			UserItemType.Scroll
		},
		{
			Shop.CategoryType.Taunt,
			UserItemType.Taunt
		}
	};

	private List<Toggle> pips_ = new List<Toggle>();

	private Shop.Category currentCategory_;

	private ShopCategoryController currentCategoryController_;

	/// <summary>
	/// Set once Start has built the category list. Until then OnEnable does nothing, leaving the
	/// first display to Start.
	/// </summary>
	private bool isStarted;

	public string FilterText
	{
		get
		{
			return this.filterText_;
		}
		// Pushes the text to the live controller. With no controller the value is still stored and
		// handed over by the next InitializeCategoryDisplay.
		set
		{
			this.filterText_ = value;
			if (this.currentCategoryController_ != null)
			{
				this.currentCategoryController_.Filter = this.filterText_;
			}
		}
	}

	/// <summary>
	/// Reads straight from the toggle. The setter stores nothing, so the getter keeps reporting the
	/// toggle state whatever was assigned.
	/// </summary>
	public bool HideOwned
	{
		get
		{
			return this.HideOwnedToggle.isOn;
		}
		set
		{
			if (this.currentCategoryController_ != null)
			{
				this.currentCategoryController_.HideOwned = value;
			}
		}
	}

	public IEnumerator Start()
	{
		yield return new WaitForServiceInitialization();
		this.CategoryList.OnItemChosen += this.HandleCategoryChosen;
		List<Category> cats = GlobalServiceLocator.ShopService.GetCategory();
		foreach (Category cat in cats)
		{
			ShopCategoryListItemController category = (ShopCategoryListItemController)this.CategoryList.AddItem(cat);
			category.group = this.CategoryToggleGroup;
			// Marks the default category's entry selected within the shared toggle group.
			category.Selected = (cat.Type == this.defaultCategory);
		}
		this.currentCategory_ = GlobalServiceLocator.ShopService.GetCategory(this.defaultCategory);
		this.isStarted = true;
		// A disabled shop skips this first display; OnEnable shows currentCategory_ when it turns
		// on later, since isStarted is now true.
		if (base.enabled)
		{
			this.ShowCategory(this.defaultCategory);
		}
		// Subscribed after the first display has started; OnDestroy removes both handlers.
		GlobalServiceLocator.UserService.OnInventoryUpdatedWithPurchaseResult += this.HandleOnInventoryUpdated;
		GlobalServiceLocator.UserService.OnNameChangeResult += this.HandleOnNameChangeResult;
		yield break;
	}

	private void OnDestroy()
	{
		GlobalServiceLocator.UserService.OnNameChangeResult -= this.HandleOnNameChangeResult;
		GlobalServiceLocator.UserService.OnInventoryUpdatedWithPurchaseResult -= this.HandleOnInventoryUpdated;
	}

	public void ShowCategory(Shop.CategoryType category)
	{
		// Clearing the filter first means each newly shown category opens unfiltered at page 1.
		this.ClearFilterText();
		base.StartCoroutine(this.InitializeCategoryDisplay(category, 1));
	}

	private IEnumerator InitializeCategoryDisplay(Shop.CategoryType category, int page = 1)
	{
		// The previous controller is destroyed before the new one is made, so grids do not pile up
		// in ShopCategoryContainer.
		if (this.currentCategoryController_ != null)
		{
			UnityEngine.Object.Destroy(this.currentCategoryController_.gameObject);
		}
		this.currentCategory_ = GlobalServiceLocator.ShopService.GetCategory(category);
		// Categories with an entry in CategoryControllers get their own prefab; all others use
		// DefaultCategoryController.
		if (this.CategoryControllers.ContainsKey(category))
		{
			this.currentCategoryController_ = UnityEngine.Object.Instantiate<ShopCategoryController>(this.CategoryControllers[category]);
		}
		else
		{
			this.currentCategoryController_ = UnityEngine.Object.Instantiate<ShopCategoryController>(this.DefaultCategoryController);
		}
		this.currentCategoryController_.GetComponent<RectTransform>().SetParent(this.ShopCategoryContainer, false);
		this.currentCategoryController_.OnPageChanged += this.HandleOnPageChanged;
		this.currentCategoryController_.OnPageCountChanged += this.HandleOnPageCountChanged;
		this.currentCategoryController_.OnItemSelected.AddListener(new UnityAction<Shop.CategoryType, int>(this.ShowPopup));
		this.PagingContainer.gameObject.SetActive(true);
		// Waits one frame before measuring. CalculateGridSize must run before Load, because Load
		// builds its slots and pages from Columns*Rows.
		yield return null;
		this.CalculateGridSize();
		// Filter and hide-owned state are set without a refresh so that the single Load below
		// applies them.
		this.currentCategoryController_.SetFilterAndHiddenStatusWithoutRefresh(this.FilterText, this.HideOwned);
		this.currentCategoryController_.Load(this.currentCategory_, page);
		yield break;
	}

	private void ShowPopup(Shop.CategoryType cat, int itemId)
	{
		base.PlaySound("Sound/Common/ClickSound");
		CommonItemData commonData = GlobalServiceLocator.ShopService.GetCommonData(cat, itemId);
		// Checks run in order. Refer-a-friend comes first, then promotional types 3, 5 or 4 open
		// the premium popup and type 2 the Steam popup. Account item 0 opens the name change
		// popup, and anything else opens a purchase popup set up from the category's fit, quantity
		// and scale.
		if (commonData.IsReferAFriend)
		{
			this.ShowReferAFriendPopup(commonData);
		}
		else if (commonData.PromotionalItemType == 3 || commonData.PromotionalItemType == 5 || commonData.PromotionalItemType == 4)
		{
			this.ShowPremiumPopup();
		}
		else if (commonData.PromotionalItemType == 2)
		{
			this.ShowSteamPopup();
		}
		else if (commonData.ItemCategoryType == Shop.CategoryType.Account && commonData.id == 0)
		{
			this.ShowNameChangePopup();
		}
		else
		{
			PurchaseProductController purchaseProductController = UnityEngine.Object.Instantiate<PurchaseProductController>(this.PurchasePrefab);
			purchaseProductController.GetComponent<RectTransform>().SetParent(this.ShopCanvas.transform, false);
			purchaseProductController.LWFFitBehavior = this.currentCategory_.FitBehavior;
			purchaseProductController.MaxQuantity = this.currentCategory_.MaxQuantity;
			purchaseProductController.ItemScale = this.currentCategory_.ItemScale;
			purchaseProductController.OnPurchaseClicked.AddListener(new UnityAction<string, int>(this.HandlePurchaseClicked));
			// A pack item whose id equals its PackId is the pack itself; otherwise the whole pack
			// is looked up in the Pack category. If that lookup returns null, the popup still
			// exists but gets no data and only a warning is logged.
			if (commonData.IsPack)
			{
				if (commonData.id == commonData.PackId)
				{
					purchaseProductController.SetData(commonData);
				}
				else
				{
					CommonItemData commonItemData = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.Pack, commonData.PackId);
					if (commonItemData != null)
					{
						purchaseProductController.SetData(commonItemData);
					}
					else
					{
						UnityEngine.Debug.LogWarningFormat("Unrecognized Pack: {0}", new object[]
						{
							commonData.PackId
						});
					}
				}
			}
			else
			{
				purchaseProductController.SetData(commonData);
			}
		}
	}

	/// <summary>
	/// A category missing from categoryItemTypes_ makes the dictionary indexer throw
	/// KeyNotFoundException.
	/// </summary>
	private int GetItemCount(Shop.CategoryType categoryType, int itemId)
	{
		return GlobalServiceLocator.UserService.Inventory.GetOwnedCountOfItem(this.categoryItemTypes_[categoryType], itemId);
	}

	private void CalculateGridSize()
	{
		if (this.currentCategoryController_ != null)
		{
			// Rows and Columns start from the category settings; without a GridLayoutGroup nothing
			// else changes.
			GridLayoutGroup grid = this.currentCategoryController_.GetComponent<GridLayoutGroup>();
			this.currentCategoryController_.Rows = this.currentCategory_.Rows;
			this.currentCategoryController_.Columns = this.currentCategory_.Columns;
			if (grid != null)
			{
				this.gridWidth = this.ShopCategoryContainer.rect.width;
				float cellWidth = this.ShopCategoryContainer.rect.width / (float)this.currentCategory_.Columns;
				float cellHeight = grid.cellSize.y;
				UnityEngine.Debug.LogFormat("Container Size = {0}", new object[]
				{
					this.ShopCategoryContainer.rect.width
				});
				// Columns shrink when cells would be narrower than PreferredWidth. For example, a
				// 1000-wide container with 4 columns gives 250, below 368, so Columns becomes
				// floor(1000/368) = 2, and never less than 1.
				if (cellWidth < this.PreferredWidth)
				{
					UnityEngine.Debug.LogFormat("Cannot fit preferred amount of columns {0} into renderer at preferred width {1}", new object[]
					{
						this.currentCategory_.Columns,
						this.PreferredWidth
					});
					this.currentCategoryController_.Columns = Mathf.Max(1, Mathf.FloorToInt(this.ShopCategoryContainer.rect.width / this.PreferredWidth));
				}
				// Cells fill the space left after spacing and padding, e.g. width 1000, spacing
				// 10, padding 20 per side and 2 columns gives (1000-10-40)/2 = 475. Height is
				// split across Rows the same way, and non-positive results leave cellSize
				// unchanged.
				float availableWidth = this.ShopCategoryContainer.rect.width - (float)(this.currentCategoryController_.Columns - 1) * grid.spacing.x - grid.padding.left - grid.padding.right;
				float availableHeight = this.ShopCategoryContainer.rect.height - (float)(this.currentCategoryController_.Rows - 1) * grid.spacing.y - grid.padding.top - grid.padding.bottom;
				if (this.currentCategoryController_.Rows == 1)
				{
					cellHeight = availableHeight;
				}
				cellWidth = availableWidth / (float)this.currentCategoryController_.Columns;
				UnityEngine.Debug.LogFormat("Recalculated width of {1}", new object[]
				{
					this.currentCategoryController_.Columns,
					cellWidth
				});
				cellHeight = availableHeight / (float)this.currentCategoryController_.Rows;
				UnityEngine.Debug.LogFormat("Recalculated height of {1}", new object[]
				{
					this.currentCategoryController_.Rows,
					cellHeight
				});
				if (cellWidth > 0f && cellHeight > 0f)
				{
					grid.cellSize = new Vector2(cellWidth, cellHeight);
				}
			}
		}
	}

	private void OnDisable()
	{
		// The grid is destroyed whenever the shop is hidden. OnEnable rebuilds it for the same
		// category through ShowCategory, which starts again at page 1.
		if (this.currentCategoryController_ != null)
		{
			UnityEngine.Object.Destroy(this.currentCategoryController_.gameObject);
		}
		this.FilterPanel.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		if (!GlobalServiceLocator.IsReady || !this.isStarted)
		{
			return;
		}
		this.ShowCategory(this.currentCategory_.Type);
	}

	private void Update()
	{
		// Recalculates cell sizes when the integer part of the container's sizeDelta width differs
		// from the width recorded at the last calculation.
		if ((int)this.gridWidth != (int)this.ShopCategoryContainer.sizeDelta.x)
		{
			this.CalculateGridSize();
		}
	}

	protected void HandleOnPageChanged(int page)
	{
		// Page n uses pip n-1. The isOn check skips a pip that is already on, and with no pips
		// built the bound check stops the lookup.
		if (page <= this.pips_.Count && !this.pips_[page - 1].isOn)
		{
			this.pips_[page - 1].isOn = true;
		}
	}

	protected void HandleOnPageCountChanged(int count)
	{
		// Pips are rebuilt from scratch on every page-count change.
		foreach (Transform transform in this.PipContainer.transform)
		{
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		this.pips_.Clear();
		if (count > 1)
		{
			this.PagingContainer.gameObject.SetActive(true);
			for (int i = 0; i < count; i++)
			{
				Toggle toggle = UnityEngine.Object.Instantiate<Toggle>(this.PipPrefab);
				toggle.GetComponent<RectTransform>().SetParent(this.PipContainer, false);
				toggle.group = this.PipContainer.GetComponent<ToggleGroup>();
				// pageNum is copied on each pass because a for loop shares one variable across
				// iterations, so capturing i would give every pip the final value.
				int pageNum = i + 1;
				toggle.onValueChanged.AddListener(delegate(bool isOn)
				{
					// Ignores the off event and any page equal to CurrentPage, so re-selecting the
					// shown page plays no sound and changes nothing.
					if (isOn && this.currentCategoryController_.CurrentPage != pageNum)
					{
						base.PlaySound("Sound/Common/ClickSound");
						this.currentCategoryController_.CurrentPage = pageNum;
					}
				});
				this.pips_.Add(toggle);
			}
		}
		// Paging stays visible only when the controller reports HasPages and there is more than
		// one page.
		this.PagingContainer.gameObject.SetActive(this.currentCategoryController_.HasPages && count > 1);
	}

	/// <summary>
	/// The first argument is unused; only the chosen category's type matters.
	/// </summary>
	public void HandleCategoryChosen(int a, Shop.Category category)
	{
		this.ShowCategory(category.Type);
	}

	public void HandleClickNextPage()
	{
		base.PlaySound("Sound/Common/ClickSound");
		this.currentCategoryController_.NextPage();
	}

	public void HandleClickPreviousPage()
	{
		base.PlaySound("Sound/Common/ClickSound");
		this.currentCategoryController_.PreviousPage();
	}

	public void HandlePurchaseClicked(string productId, int quantity)
	{
		GlobalServiceLocator.ShopService.PurchaseStoreProduct(productId, quantity);
	}

	public void HandleToggleShopFilter()
	{
		base.PlaySound("Sound/Common/ClickSound");
		this.FilterPanel.gameObject.SetActive(!this.FilterPanel.gameObject.activeSelf);
	}

	public void HandleToggleSortTypeChronological(bool isSet)
	{
		// Acts only on the toggle being set, so the off event of the deselected sort toggle is
		// ignored.
		if (isSet)
		{
			base.PlaySound("Sound/Common/ClickSound");
			this.currentCategoryController_.Sorting = ShopCategoryController.SortOrder.Chronological;
		}
	}

	public void HandleToggleSortTypeAlphabetical(bool isSet)
	{
		if (isSet)
		{
			base.PlaySound("Sound/Common/ClickSound");
			this.currentCategoryController_.Sorting = ShopCategoryController.SortOrder.Alphabetical;
		}
	}

	public void HandleToggleFilterTypeHideOwned(bool isSet)
	{
		// Unlike the sort toggles, this reacts to both states, showing or hiding owned items.
		base.PlaySound("Sound/Common/ClickSound");
		this.currentCategoryController_.HideOwned = isSet;
	}

	public void HandleOnButtonClearFilterClick()
	{
		base.PlaySound("Sound/Common/ClickSound");
		this.ClearFilterText();
	}

	private void HandleOnInventoryUpdated(ProductPurchaseResult result)
	{
		// Refreshes only for categories other than TownPoints, Scroll and Taunt, and only on an
		// Eligible result containing an item of the shown category. The break limits this to one
		// rebuild, kept at the current page.
		if (this.currentCategory_.Type != Shop.CategoryType.TownPoints && this.currentCategory_.Type != Shop.CategoryType.Scroll && this.currentCategory_.Type != Shop.CategoryType.Taunt && result.Code == ProductPurchaseResult.ResultCode.Eligible)
		{
			foreach (ProductItem productItem in result.Items)
			{
				Shop.CategoryType categoryType = GlobalServiceLocator.ShopService.ConvertProductItemTypeToShopCategoryType((ProductItem.ItemType)productItem.Type);
				if (categoryType == this.currentCategory_.Type)
				{
					base.StartCoroutine(this.InitializeCategoryDisplay(categoryType, this.currentCategoryController_.CurrentPage));
					break;
				}
			}
		}
	}

	private void HandleOnNameChangeResult(NameChangeResultCode resultCode)
	{
		// A successful name change rebuilds the Account category at its current page.
		if (resultCode == NameChangeResultCode.Success && this.currentCategory_.Type == Shop.CategoryType.Account)
		{
			base.StartCoroutine(this.InitializeCategoryDisplay(Shop.CategoryType.Account, this.currentCategoryController_.CurrentPage));
		}
	}

	public void ShowPremiumPopup()
	{
		// Popups are parented to the nearest Canvas above this object; without one only a warning
		// is logged.
		Canvas canvas = base.GetComponentInParent<Canvas>();
		if (canvas != null)
		{
			base.PlaySound("Sound/Common/ClickSound");
			PremiumPopupController premiumPopupController = this.CreatePrefab<PremiumPopupController>(this.premiumPopupPrefab, canvas.GetComponent<RectTransform>());
			premiumPopupController.ShowPopup(false);
		}
		else
		{
			Debug.LogWarning("Unable to find target canvas to parent to premiumPopupPrefab.");
		}
	}

	public void ShowSteamPopup()
	{
		string popupPath = "XMLData/XMLAssetPopups/SteamPromo.xml";
		Canvas canvas = base.GetComponentInParent<Canvas>();
		if (canvas != null)
		{
			XmlAssetPopup popup = this.CreatePrefab<XmlAssetPopup>(this.xmlAssetPopupPrefab, canvas.GetComponent<RectTransform>());
			popup.ShowPopup(popupPath, null, null);
			// Handles the popup's XML actions: close destroys the popup and navigateToUrl opens
			// the info string. Any other action, or a null one, is logged as unrecognized.
			popup.OnXmlAssetAction += delegate(string action, string info)
			{
				if (action != null)
				{
					if (action == "close")
					{
						base.PlaySound("Sound/Common/ClickSound");
						UnityEngine.Object.Destroy(popup.gameObject);
						return;
					}
					if (action == "navigateToUrl")
					{
						base.PlaySound("Sound/Common/ClickSound");
						this.NavigateToUrl(info);
						return;
					}
				}
				UnityEngine.Debug.LogWarningFormat("Unrecognized action: {0}", new object[]
				{
					action
				});
			};
		}
	}

	private void ShowNameChangePopup()
	{
		base.PlaySound("Sound/Common/ClickSound");
		Canvas canvas = base.GetComponentInParent<Canvas>();
		if (canvas != null)
		{
			NameChangePopupController nameChangePopupController = this.CreatePrefab<NameChangePopupController>(this.nameChangePrefab, canvas.GetComponent<RectTransform>());
			if (nameChangePopupController != null)
			{
				nameChangePopupController.ShowPopup(false, false);
			}
			else
			{
				UnityEngine.Debug.LogError("Unable to instantiate Name Change Popup.");
			}
		}
	}

	public void ShowReferAFriendPopup(CommonItemData data)
	{
		string awardName = string.Empty;
		Shop.CategoryType itemCategoryType = data.ItemCategoryType;
		int id = data.id;
		// Only three fixed category and id pairs have a refer-a-friend popup, and the award name
		// selects its XML file. Any other pair logs a warning instead.
		if (itemCategoryType == Shop.CategoryType.Character && id == 34)
		{
			awardName = "Reaper";
		}
		else if (itemCategoryType == Shop.CategoryType.Pet && id == 23)
		{
			awardName = "Fish";
		}
		else if (itemCategoryType == Shop.CategoryType.LobbyIcon && id == 9)
		{
			awardName = "Grim";
		}
		if (!string.IsNullOrEmpty(awardName))
		{
			string popupPath = string.Format("XMLData/XMLAssetPopups/ReferAFriend{0}.xml", awardName);
			Canvas canvas = base.GetComponentInParent<Canvas>();
			if (canvas != null)
			{
				XmlAssetPopup popup = this.CreatePrefab<XmlAssetPopup>(this.xmlAssetPopupPrefab, canvas.GetComponent<RectTransform>());
				popup.ShowPopup(popupPath, null, null);
				popup.OnXmlAssetAction += delegate(string action, string info)
				{
					if (action != null)
					{
						if (action == "close")
						{
							base.PlaySound("Sound/Common/ClickSound");
							UnityEngine.Object.Destroy(popup.gameObject);
							return;
						}
						if (action == "navigateToUrl")
						{
							base.PlaySound("Sound/Common/ClickSound");
							this.NavigateToUrl(info);
							return;
						}
					}
					UnityEngine.Debug.LogWarningFormat("Unrecognized action: {0}", new object[]
					{
						action
					});
				};
			}
			else
			{
				UnityEngine.Debug.LogError("Unable to get reference to Canvas.");
			}
		}
		else
		{
			UnityEngine.Debug.LogWarningFormat("Unrecognized category and item ID: {0} | {1}", new object[]
			{
				itemCategoryType,
				id
			});
		}
	}

	private void NavigateToUrl(string url)
	{
		// Null or empty URLs are ignored.
		if (!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
	}

	private void ClearFilterText()
	{
		// Runs only when text is present. It clears the visible input field and, through the
		// FilterText setter, the live controller's filter.
		if (this.FilterText != string.Empty)
		{
			this.FilterTextInput.text = string.Empty;
			this.FilterText = string.Empty;
		}
	}
}
