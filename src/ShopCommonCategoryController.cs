/*
 * Shows one shop category as a paged grid of item slots, filled from the shop service's item data
 * for that category. Load drops promotional entries that do not apply to the current platform.
 * ApplyFilter then narrows the set by name text and ownership, sorts it, and sets TotalPages.
 * LayoutGrid rebuilds Columns*Rows slot controllers, and LoadPage fills those slots for a page.
 * Columns and Rows must be set before Load, because both the slot count and the page count come
 * from their product. data_ holds the platform-filtered set and filteredData_ the shown, sorted
 * subset.
 */
using Shop;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopCommonCategoryController : ShopCategoryController
{
	public RectTransform ItemContainer;

	public ShopItemController ItemPrefab;

	private List<CommonItemData> data_;

	private List<CommonItemData> filteredData_;

	private List<ShopItemController> itemControllers_ = new List<ShopItemController>();

	private IEnumerator Start()
	{
		yield return new WaitForServiceInitialization();
	}

	public override void Load(Category category, int page = 1)
	{
		this.Category = category;
		Dictionary<int, CommonItemData> commonData = GlobalServiceLocator.ShopService.GetCommonData(category.Type);
		// Mobile builds drop promotional types 2 and 3 and other platforms drop type 5.
		// filteredData_ starts as a full copy before ApplyFilter narrows it.
		this.data_ = new List<CommonItemData>(commonData.Values);
		if (GlobalServiceLocator.ApplicationService.IsMobilePlatform)
		{
			this.data_ = this.data_.FindAll((CommonItemData data) => data.PromotionalItemType != 2 && data.PromotionalItemType != 3);
		}
		else
		{
			this.data_ = this.data_.FindAll((CommonItemData data) => data.PromotionalItemType != 5);
		}
		this.filteredData_ = new List<CommonItemData>(this.data_);
		this.ApplyFilter();
		this.LayoutGrid();
		// ApplyFilter has already run, so TotalPages is current. A page past the end clamps to the
		// last page, e.g. page 5 with 3 pages becomes 3. With zero pages the value is kept unless
		// it is below 1.
		if (page > this.TotalPages && this.TotalPages > 0)
		{
			page = this.TotalPages;
		}
		else if (page < 1)
		{
			page = 1;
		}
		this.SetPage(page);
	}

	public override void LayoutGrid()
	{
		int itemsPerPage = this.Columns * this.Rows;
		this.itemControllers_.Clear();
		// Old slots are destroyed and the list cleared, so itemControllers_ ends up holding
		// exactly Columns*Rows new instances.
		foreach (RectTransform rectTransform in this.ItemContainer.transform)
		{
			UnityEngine.Object.Destroy(rectTransform.gameObject);
		}
		for (int i = 0; i < itemsPerPage; i++)
		{
			ShopItemController shopItemController = UnityEngine.Object.Instantiate<ShopItemController>(this.ItemPrefab);
			shopItemController.GetComponent<RectTransform>().SetParent(this.ItemContainer, false);
			this.itemControllers_.Add(shopItemController);
		}
	}

	protected override void ApplyFilter()
	{
		int itemsPerPage = this.Columns * this.Rows;
		if (!string.IsNullOrEmpty(this.Filter))
		{
			// Case-insensitive substring match on the name using the current culture; entries with
			// no name always pass the text filter.
			this.filteredData_ = this.data_.FindAll((CommonItemData data) => string.IsNullOrEmpty(data.Name) || data.Name.IndexOf(this.Filter, StringComparison.CurrentCultureIgnoreCase) >= 0);
		}
		else
		{
			this.filteredData_ = new List<CommonItemData>(this.data_);
		}
		if (this.HideOwned)
		{
			// An item counts as owned when the user service reports the maximum count for the
			// item's own category, through IsOwned.
			this.filteredData_ = this.filteredData_.FindAll((CommonItemData data) => !this.IsOwned(data));
		}
		// Manual category order overrides Sorting. Chronological puts higher PromotionalItemType
		// first and, within equal types, higher id first; alphabetical compares names ignoring
		// case.
		if (this.Category.ManualSort)
		{
			this.filteredData_.Sort((CommonItemData a, CommonItemData b) => a.ManualSortId.CompareTo(b.ManualSortId));
		}
		else if (this.Sorting == ShopCategoryController.SortOrder.Chronological)
		{
			this.filteredData_.Sort(delegate(CommonItemData a, CommonItemData b)
			{
				int promotionOrder;
				if (a.PromotionalItemType < b.PromotionalItemType)
				{
					promotionOrder = 1;
				}
				else if (a.PromotionalItemType > b.PromotionalItemType)
				{
					promotionOrder = -1;
				}
				else
				{
					promotionOrder = 0;
				}
				int result;
				if ((result = promotionOrder) == 0)
				{
					result = b.id.CompareTo(a.id);
				}
				return result;
			});
		}
		else if (this.Sorting == ShopCategoryController.SortOrder.Alphabetical)
		{
			this.filteredData_.Sort((CommonItemData a, CommonItemData b) => string.Compare(a.Name, b.Name, true));
		}
		// Rounds up so a partial page counts, e.g. 10 items at 3 columns by 2 rows gives
		// ceil(10/6) = 2 pages; no items gives 0.
		this.TotalPages = Mathf.CeilToInt((float)this.filteredData_.Count / (float)itemsPerPage);
	}

	private bool IsOwned(CommonItemData data)
	{
		Category category = GlobalServiceLocator.ShopService.GetCategory(data.ItemCategoryType);
		return GlobalServiceLocator.UserService.IsMaxOwned(category, data.ItemCategoryType, data.id);
	}

	protected override void LoadPage(int page)
	{
		int itemsPerPage = this.Columns * this.Rows;
		if (page <= this.TotalPages)
		{
			// Pages are 1-based: with 6 slots, page 2 covers filteredData_ indexes 6 to 11 on
			// slots 0 to 5, and slots past the last item are hidden.
			int firstIndex = (page - 1) * itemsPerPage;
			int endIndex = firstIndex + itemsPerPage;
			int i = firstIndex;
			int slot = 0;
			while (i < endIndex)
			{
				// Listeners are removed from every slot on each load, so a reused slot never keeps
				// the click handler of a previous page.
				this.itemControllers_[slot].GetComponent<Button>().onClick.RemoveAllListeners();
				if (slot < this.itemControllers_.Count)
				{
					if (i <= this.filteredData_.Count - 1)
					{
						this.itemControllers_[slot].Show();
						CommonItemData itemData = this.filteredData_[i];
						Button button = this.itemControllers_[slot].GetComponent<Button>();
						button.onClick.AddListener(delegate()
						{
							Debug.LogFormat("Clicked on {0}", new object[]
							{
								itemData.Name
							});
							// Items belonging to a pack report the Pack category and the pack id
							// instead of their own category and id.
							if (itemData.IsPack)
							{
								this.OnItemSelected.Invoke(CategoryType.Pack, itemData.PackId);
							}
							else
							{
								this.OnItemSelected.Invoke(this.Category.Type, itemData.id);
							}
						});
						this.itemControllers_[slot].Load(this.filteredData_[i]);
					}
					else
					{
						this.itemControllers_[slot].Hide();
					}
				}
				i++;
				slot++;
			}
		}
		else if (this.TotalPages == 0)
		{
			// With no matching items every slot is hidden; a page above a nonzero TotalPages
			// leaves the slots unchanged.
			foreach (ShopItemController shopItemController in this.itemControllers_)
			{
				shopItemController.Hide();
			}
		}
	}
}
