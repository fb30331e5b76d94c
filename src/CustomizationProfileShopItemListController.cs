/*
 * Lists the shop items of one category, scrolls or taunts as chosen by itemType, and keeps them
 * current while the object is enabled. OnEnable asks the shop service for that category's items,
 * copies them into data_, hands them to the base list with the row template and then subscribes to
 * purchase results. For an eligible purchase, each bought item of the matching type is looked up
 * in data_ by id and passed to InvalidateListItemData. OnDisable stops coroutines, unsubscribes
 * and clears the list, and OnDestroy unsubscribes again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


public class CustomizationProfileShopItemListController : ListController<Shop.CommonItemData>
{
    public CustomizationProfileShopListItem CustomizationProfileShopListItemTemplate;

    private Shop.CategoryType categoryType;

    public enum ShopItemType
    {
        Scroll = 7,
        Taunt = 11
    }

    //What type of shop item is the view going to display?
    public ShopItemType itemType = ShopItemType.Scroll;
    List<Shop.CommonItemData> data_ = new List<Shop.CommonItemData>();

    public IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
    }

    void OnEnable()
    {
        // The literals mirror the enum's values, so Scroll yields category 7 and any other
        // itemType yields 11.
        categoryType = (Shop.CategoryType) (itemType == ShopItemType.Scroll ? 7 : 11);
        Dictionary<int, Shop.CommonItemData> commonItemData = GlobalServiceLocator.ShopService.GetCommonData(categoryType);
        BuildScrollList(commonItemData);

        GlobalServiceLocator.ShopService.OnProductPurchaseResult += HandleOnProductPurchaseResult;
    }

    void OnDisable()
    {
        StopAllCoroutines();
        RemoveListeners();
        Clear();
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    void RemoveListeners()
    {
        GlobalServiceLocator.ShopService.OnProductPurchaseResult -= HandleOnProductPurchaseResult;

    }

    /// <summary>
    /// data_ is cleared first so that re-enabling does not append duplicates. Rows follow the
    /// dictionary's enumeration order, and the scrollbar is reset to 0 after each rebuild.
    /// </summary>
    void BuildScrollList(Dictionary<int, Shop.CommonItemData> commonItemData)
    {

        data_.Clear();
        foreach (KeyValuePair<int, Shop.CommonItemData> pair in commonItemData)
        {
            data_.Add(pair.Value);
        }

        SetListData(data_, CustomizationProfileShopListItemTemplate);
        scrollBar.value = 0;
    }

    private void HandleOnProductPurchaseResult(ProductPurchaseResult result)
    {
        var test = result.Code;
        switch (test)
        {
            case ProductPurchaseResult.ResultCode.Eligible:
                foreach (var item in result.Items)
                {
                    // Only items whose type matches the category shown here are refreshed, and ids
                    // that are not in data_ are ignored.
                    if (item.Type == (int) UserItemType.Scroll && categoryType == Shop.CategoryType.Scroll)
                    {
                        var listItem = data_.Find(f => f.id == item.Id);
                        if (listItem != null)
                        {
                            InvalidateListItemData(listItem);
                        }
                        continue;
                    }
                    else if (item.Type == (int) UserItemType.Taunt && categoryType == Shop.CategoryType.Taunt)
                    {
                        var tauntListItem = data_.Find(f => f.id == item.Id);
                        if (tauntListItem != null)
                        {
                            InvalidateListItemData(tauntListItem);
                        }
                        continue;
                    }
                }
                break;
        }
    }
}
