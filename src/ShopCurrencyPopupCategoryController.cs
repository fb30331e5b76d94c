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
		int num = this.Columns * this.Rows;
		this.itemControllers_.Clear();
		IEnumerator enumerator = this.ItemContainer.transform.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				RectTransform rectTransform = (RectTransform)obj;
				UnityEngine.Object.Destroy(rectTransform.gameObject);
			}
		}
		for (int i = 0; i < num; i++)
		{
			ShopItemController shopItemController = UnityEngine.Object.Instantiate<ShopItemController>(this.ItemPrefab);
			shopItemController.GetComponent<RectTransform>().SetParent(this.ItemContainer, false);
			this.itemControllers_.Add(shopItemController);
		}
	}

	protected override void ApplyFilter()
	{
		int num = this.Columns * this.Rows;
		if (this.paidCurrencyNeeded_ > 0)
		{
			this.filteredData_ = this.data_.FindAll((CommonItemData data) => data.PaidCurrencyValue > this.paidCurrencyNeeded_);
		}
		else
		{
			this.filteredData_ = new List<CommonItemData>(this.data_);
		}
		int lowest = 2147483647;
		foreach (CommonItemData commonItemData in this.filteredData_)
		{
			if (commonItemData.PaidCurrencyValue < lowest)
			{
				lowest = commonItemData.PaidCurrencyValue;
			}
		}
		this.filteredData_.Sort(delegate(CommonItemData a, CommonItemData b)
		{
			bool flag = b.PaidCurrencyValue == lowest && a.PaidCurrencyValue != lowest;
			int result;
			if (flag)
			{
				result = 1;
			}
			else
			{
				flag = (a.PaidCurrencyValue == lowest && b.PaidCurrencyValue != lowest);
				if (flag)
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
		this.TotalPages = Mathf.CeilToInt((float)this.filteredData_.Count / (float)num);
	}

	protected override void LoadPage(int page)
	{
		int num = this.Columns * this.Rows;
		if (page <= this.TotalPages)
		{
			int num2 = (page - 1) * num;
			int num3 = num2 + num;
			int i = num2;
			int num4 = 0;
			while (i < num3)
			{
				this.itemControllers_[num4].GetComponent<Button>().onClick.RemoveAllListeners();
				if (num4 < this.itemControllers_.Count)
				{
					if (i <= this.filteredData_.Count - 1)
					{
						this.itemControllers_[num4].Show();
						CommonItemData itemData = this.filteredData_[i];
						Button component = this.itemControllers_[num4].GetComponent<Button>();
						component.onClick.AddListener(delegate()
						{
							Debug.LogFormat("Clicked on {0}", new object[]
							{
								itemData.Name
							});
							this.OnItemSelected.Invoke(this.Category.Type, itemData.id);
						});
						this.itemControllers_[num4].Load(this.filteredData_[i]);
					}
					else
					{
						this.itemControllers_[num4].Hide();
					}
				}
				i++;
				num4++;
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
