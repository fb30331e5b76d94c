/*
 * Shows a paged grid of one category's items, keeping those worth more paid currency than a
 * required amount and placing the cheapest remaining value first. The three-argument Load records
 * that amount and then runs the normal Load, so ApplyFilter sees it. Load then filters, rebuilds
 * Columns*Rows slots with LayoutGrid, clamps the page and calls SetPage. It applies no platform,
 * text or ownership filtering, and clicks always report the category's own type and item id.
 */
using Shop;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopCurrencyPopupCategoryController : ShopCategoryController
{
	public RectTransform ItemContainer;

	public ShopItemController ItemPrefab;

	protected List<CommonItemData> data_;

	protected List<CommonItemData> filteredData_;

	/// <summary>
	/// Zero or less means no currency filter. The value stays set across later Load calls made
	/// without an amount.
	/// </summary>
	private int paidCurrencyNeeded_;

	private List<ShopItemController> itemControllers_ = new List<ShopItemController>();

	private IEnumerator Start()
	{
		yield return new WaitForServiceInitialization();
	}

	public void Load(int paidCurrencyNeeded, Shop.Category category, int page = 1)
	{
		this.paidCurrencyNeeded_ = paidCurrencyNeeded;
		this.Load(category, page);
	}

	public override void Load(Shop.Category category, int page = 1)
	{
		this.Category = category;
		Dictionary<int, CommonItemData> commonData = GlobalServiceLocator.ShopService.GetCommonData(category.Type);
		this.data_ = new List<CommonItemData>(commonData.Values);
		this.filteredData_ = new List<CommonItemData>(this.data_);
		this.ApplyFilter();
		this.LayoutGrid();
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
		// Strictly greater: with 200 needed, an item worth 200 is dropped and one worth 250 is
		// kept.
		if (this.paidCurrencyNeeded_ > 0)
		{
			this.filteredData_ = this.data_.FindAll((CommonItemData data) => data.PaidCurrencyValue > this.paidCurrencyNeeded_);
		}
		else
		{
			this.filteredData_ = new List<CommonItemData>(this.data_);
		}
		// With an empty list, lowest stays int.MaxValue and the sort has nothing to order.
		int lowest = int.MaxValue;
		foreach (CommonItemData commonItemData in this.filteredData_)
		{
			if (commonItemData.PaidCurrencyValue < lowest)
			{
				lowest = commonItemData.PaidCurrencyValue;
			}
		}
		// Items at the lowest value sort ahead of all others, and ties within each group fall back
		// to ManualSortId. For example, values 500, 250 and 300 put 250 first, then 500 and 300 in
		// ManualSortId order.
		this.filteredData_.Sort(delegate(CommonItemData a, CommonItemData b)
		{
			bool onlyOneIsLowest = b.PaidCurrencyValue == lowest && a.PaidCurrencyValue != lowest;
			int result;
			if (onlyOneIsLowest)
			{
				result = 1;
			}
			else
			{
				onlyOneIsLowest = (a.PaidCurrencyValue == lowest && b.PaidCurrencyValue != lowest);
				if (onlyOneIsLowest)
				{
					result = -1;
				}
				else
				{
					result = a.ManualSortId.CompareTo(b.ManualSortId);
				}
			}
			return result;
		});
		this.TotalPages = Mathf.CeilToInt((float)this.filteredData_.Count / (float)itemsPerPage);
	}

	protected override void LoadPage(int page)
	{
		int itemsPerPage = this.Columns * this.Rows;
		if (page <= this.TotalPages)
		{
			// 1-based pages map filteredData_ indexes onto slots 0 to itemsPerPage-1. Listeners
			// are reset on each load so slots do not collect click handlers.
			int firstIndex = (page - 1) * itemsPerPage;
			int endIndex = firstIndex + itemsPerPage;
			int i = firstIndex;
			int slot = 0;
			while (i < endIndex)
			{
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
							this.OnItemSelected.Invoke(this.Category.Type, itemData.id);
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
			foreach (ShopItemController shopItemController in this.itemControllers_)
			{
				shopItemController.Hide();
			}
		}
	}
}
