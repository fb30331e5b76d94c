/*
 * Gives ListController a one-template way to add rows. AddItem clones ItemTemplate, takes its
 * ListItem component and hands it to AddListItem, which parents, fills and indexes it.
 */
using UnityEngine;

/// <summary>
/// Quick and dirty list controller implementation - for lists that:
///     - Only need one list item template
///     - We'll want a scrollbar
///
/// Support simple select/deselect options through the public bools
/// </summary>
/// <typeparam name="TDataType">The type of data that will populate the list item's UI</typeparam>
public class SimpleListController<TDataType> : ListController<TDataType>
where TDataType : class
{
    // basic template to generate list items from 
    public GameObject ItemTemplate;

    /// <summary>
    /// Creates a list item, adds it to the list, returns it.
    /// </summary>
    /// <param name="data">The data object that will be passed to the list item</param>
    /// <returns>the added ListItem</returns>
    public virtual ListItem<TDataType> AddItem(TDataType data)
    {
        GameObject itemObject = Instantiate(ItemTemplate);
        // ItemTemplate must carry a ListItem<TDataType> component on its root; otherwise this is
        // null and AddListItem fails on it.
        ListItem<TDataType> listItem = itemObject.GetComponent<ListItem<TDataType>>();
        AddListItem(listItem, data);
        return listItem;
    }
}
