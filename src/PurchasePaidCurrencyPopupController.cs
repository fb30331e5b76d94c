/*
 * Shows a not-enough-currency popup listing items from one shop category (TownPoints by default),
 * with paging pips and a purchase panel for each item. ShowPopup stores the amount needed, fills
 * the message and starts InitializeDisplay. That builds the category controller, wires its events,
 * waits a frame, sizes the grid and loads the items. Page-count events rebuild the pips and page
 * events sync them, while each pip sets the controller's page back. Picking an item opens a
 * purchase panel on the parent canvas; its purchase click buys and closes this popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PurchasePaidCurrencyPopupController : UIController
{
	[SerializeField]
	public ShopCurrencyPopupCategoryController DefaultCategoryController;

	[SerializeField]
	public PurchaseProductController PurchasePrefab;

	[Header("Paging")]
	public RectTransform PagingContainer;
	public RectTransform PipContainer;
	public Toggle PipPrefab;

	[Header("Category")]
	public RectTransform ShopCategoryContainer;

	[Header("Text Fields")]
	public TextMeshProUGUI BlurbText;

	private List<Toggle> pips_ = new List<Toggle>();

	private float gridWidth;
	private float gridHeight;

	private Shop.Category currentCategory_;
	private ShopCurrencyPopupCategoryController currentCategoryController_;
	private int paidCurrencyNeeded_;

	public float PreferredWidth = 368;
	Shop.CategoryType defaultCategory = Shop.CategoryType.TownPoints;

	public void ShowPopup(int paidCurrencyNeeded)
	{
		paidCurrencyNeeded_ = paidCurrencyNeeded;
		// The amount is wrapped in a TextMeshPro rich-text color tag before it replaces %amount%.
		string formattedAmount = string.Format("<color=yellow>{0}</color>", paidCurrencyNeeded);
		string messageText = l10n("GUI_NOT_ENOUGH_TOWN_POINTS_EXT").Replace("%amount%", formattedAmount);

		BlurbText.SetText(messageText);

		gameObject.SetActive(true);
		ShowCategory();
	}

	public IEnumerator Start()
	{
		yield return new WaitForServiceInitialization();
	}

	void OnDestroy()
	{
	}
		
	#region Shop Category
	public void ShowCategory()
	{
		StartCoroutine(InitializeDisplay());
	}

	private IEnumerator InitializeDisplay(int page = 1)
	{
		currentCategory_ = GlobalServiceLocator.ShopService.GetCategory(defaultCategory);
		currentCategoryController_ = Instantiate(DefaultCategoryController);
		currentCategoryController_.GetComponent<RectTransform>().SetParent(ShopCategoryContainer, false);
		currentCategoryController_.OnPageChanged += HandleOnPageChanged;
		currentCategoryController_.OnPageCountChanged += HandleOnPageCountChanged;
		currentCategoryController_.OnItemSelected.AddListener(ShowPurchaseItemPopup);
		PagingContainer.gameObject.SetActive(true);   // Shop is assumed to be paged.

		// Grid measuring and loading wait one frame after the controller is parented.
		yield return null;

		CalculateGridSize();
		currentCategoryController_.Load(paidCurrencyNeeded_, currentCategory_, page);
	}

	void ShowPurchaseItemPopup(Shop.CategoryType cat, int itemId)
	{
		PlaySound("Sound/Common/ClickSound");

		Shop.CommonItemData item = GlobalServiceLocator.ShopService.GetCommonData(cat, itemId);

		Canvas canvas = GetComponentInParent<Canvas>();
		PurchaseProductController prefab = Instantiate(PurchasePrefab);
		prefab.GetComponent<RectTransform>().SetParent(canvas.transform, false);
		prefab.LWFFitBehavior = currentCategory_.FitBehavior;
		prefab.MaxQuantity = currentCategory_.MaxQuantity;
		prefab.ItemScale = currentCategory_.ItemScale;
		prefab.OnPurchaseClicked.AddListener(HandlePurchaseClicked);
		prefab.SetData(item);
	}

	/// <summary>
	/// Resets rows and columns from the prefab. If the category's column count would make cells
	/// narrower than PreferredWidth, it uses as many columns as fit, at least 1. Example: width
	/// 1000 with 4 category columns gives 250 &lt; 368, so floor(1000/368) = 2 columns. With
	/// spacing 10 and no padding the usable width is 990, so each cell is 495 wide. Height is split
	/// over the rows the same way, and the size is applied only if both are positive.
	/// </summary>
	void CalculateGridSize()
	{
		if (currentCategoryController_ != null)
		{
			GridLayoutGroup grid = currentCategoryController_.GetComponent<GridLayoutGroup>();
			currentCategoryController_.Rows = DefaultCategoryController.Rows;
			currentCategoryController_.Columns = DefaultCategoryController.Columns;

			if (grid != null)
			{
				gridWidth = ShopCategoryContainer.rect.width;
				gridHeight = ShopCategoryContainer.rect.height;

				float cellWidth = gridWidth / currentCategory_.Columns;
				float cellHeight = grid.cellSize.y;

				Debug.LogFormat("Container Size = {0}", ShopCategoryContainer.rect.width);

				if (cellWidth < PreferredWidth)
				{
					Debug.LogFormat("Cannot fit preferred amount of columns {0} into renderer at preferred width {1}", currentCategory_.Columns, PreferredWidth);
					currentCategoryController_.Columns = Mathf.Max(1, Mathf.FloorToInt(gridWidth / PreferredWidth));
				}

				float gw = (gridWidth - ((currentCategoryController_.Columns - 1) * grid.spacing.x)) - grid.padding.left - grid.padding.right;
				float gh = (gridHeight - ((currentCategoryController_.Rows - 1) * grid.spacing.y)) - grid.padding.top - grid.padding.bottom;

				if (currentCategoryController_.Rows == 1)
				{
					cellHeight = gh;
				}

				cellWidth = gw / (currentCategoryController_.Columns);

				Debug.LogFormat("Recalculated width of {1}", currentCategoryController_.Columns, cellWidth);

				cellHeight = gh / (currentCategoryController_.Rows);

				Debug.LogFormat("Recalculated height of {1}", currentCategoryController_.Rows, cellHeight);

				if (cellWidth > 0f && cellHeight > 0f)
				{
					grid.cellSize = new Vector2(cellWidth, cellHeight);
				}
			}
		}
	}

	void OnDisable()
	{
	}

	void OnEnable()
	{
	}

	void Update()
	{
		// Re-runs the layout whenever the whole-number container size differs from the size last
		// measured.
		if (((int)gridWidth) != ((int)ShopCategoryContainer.sizeDelta.x))
		{
			CalculateGridSize();
		}
		else if (((int)gridHeight) != ((int)ShopCategoryContainer.sizeDelta.y))
		{
			CalculateGridSize();
		}
	}

	protected void HandleOnPageChanged(int page)
	{
		// Pages are 1-based; a pip already on is left alone so its listener does not fire again.
		if (page <= pips_.Count && !pips_[(page - 1)].isOn)
		{
			pips_[(page - 1)].isOn = true;
		}
	}

	protected void HandleOnPageCountChanged(int count)
	{
		foreach (Transform child in PipContainer)
		{
			Destroy(child.gameObject);
		}
		pips_.Clear();

		// Pips exist only for two or more pages. Each listener captures its own copy of the page
		// number, because a closure over the shared loop variable would see its final value.
		if (count > 1)
		{
			PagingContainer.gameObject.SetActive(true);
			pips_.Clear();
			for (int pageIndex = 0; pageIndex < count; pageIndex++)
			{
				Toggle pip = Instantiate(PipPrefab);
				pip.GetComponent<RectTransform>().SetParent(PipContainer, false);
				pip.group = PipContainer.GetComponent<ToggleGroup>();

				int pageNum = pageIndex + 1;
				pip.onValueChanged.AddListener(
					(bool isOn) =>
					{
						// Setting the page only when the pip turns on and the page differs avoids
						// a loop with HandleOnPageChanged.
						if (isOn && currentCategoryController_.CurrentPage != pageNum)
						{
							currentCategoryController_.CurrentPage = pageNum;
						}
					}
				);
				pips_.Add(pip);
			}
		}

		PagingContainer.gameObject.SetActive(currentCategoryController_.HasPages && count > 1);
	}

	public void HandleClickNextPage()
	{
		currentCategoryController_.NextPage();
	}

	public void HandleClickPreviousPage()
	{
		currentCategoryController_.PreviousPage();
	}

	public void HandlePurchaseClicked(string productId, int quantity)
	{
		GlobalServiceLocator.ShopService.PurchaseStoreProduct(productId, quantity);
		Close();
	}

	public void HandleToggleSortTypeChronological(bool isSet)
	{

		// Acts only when the toggle turns on; an off event does nothing.
		if (isSet)
		{
			PlaySound("Sound/Common/ClickSound");
			currentCategoryController_.Sorting = ShopCategoryController.SortOrder.Chronological;
		}
	}

	public void HandleToggleSortTypeAlphabetical(bool isSet)
	{
		if (isSet)
		{
			PlaySound("Sound/Common/ClickSound");
			currentCategoryController_.Sorting = ShopCategoryController.SortOrder.Alphabetical;
		}
	}

	public void HandleClickClose()
	{
		PlaySound("Sound/Common/ClickSound");
		Close();
	}

	private void Close()
	{
		Destroy(gameObject);
	}

	#endregion
}
