/*
 * Turns a list of data objects into ListItem components parented under ItemContainer, or under
 * this object when none is set, and tracks the selected ones by their positions in
 * SelectedIndexes. Each item reports user activation through its OnItemActivated event.
 * OnListItemActivated then applies the SelectionType rules, updates the Selected flags and
 * SelectedIndexes, and raises OnItemChosen and OnSelectionChanged. Removal shifts later entries
 * down by one, so every item's Index and every stored selection stay equal to the item's place in
 * listItems.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListController<TDataType> : UIController
where TDataType : class
{
    /// <summary>
    /// Both events start with an empty handler, so they can be raised with no subscribers and no
    /// null check.
    /// </summary>
    public event Action<int, TDataType> OnItemChosen = (a, b) => { };
    public event Action OnSelectionChanged = () => { };

    protected List<ListItem<TDataType>> listItems = new List<ListItem<TDataType>>();

    public int Count
    {
        get { return listItems.Count; }
    }

    /// <summary>
    /// Positions into listItems in the order they were selected; GetSelectionData returns data in
    /// this same order.
    /// </summary>
    [HideInInspector]
    public List<int> SelectedIndexes = new List<int>();

    public enum ListSelectionType
    {
        None,
        Single,
        Multiple
    }

    public UnityEngine.UI.Scrollbar scrollBar;

    public bool AllowDeselection;

    public ListSelectionType SelectionType = ListSelectionType.Single;

    public GameObject ItemContainer;

    protected void SetListData(List<TDataType> listData, ListItem<TDataType> listItem)
    {
        // Old items are destroyed first, so this replaces the contents; a null listData leaves the
        // list empty with nothing selected.
        Clear();
        if(null != listData)
        {
            AddListData(listData, listItem);
        }
    }

    protected void AddListData(List<TDataType> listData, ListItem<TDataType> listItemTemplate)
    {
        foreach (var cl in listData)
        {
            AddListItem(Instantiate(listItemTemplate), cl);
        }
    }

    protected void AddListData(TDataType listData, ListItem<TDataType> listItemTemplate)
    {
        AddListItem(Instantiate(listItemTemplate), listData);
    }

    public virtual void AddListItem(ListItem<TDataType> listItem, TDataType data)
    {
        Transform parent = ItemContainer == null ? transform : ItemContainer.transform;

        listItem.transform.SetParent(parent, false);
        listItem.gameObject.SetActive(true);
        listItem.SetData(data);
        listItem.OnItemActivated += OnListItemActivated;

        // Index is taken before Add, so it equals the new position: the third item added gets 2.
        listItem.Index = listItems.Count;
        listItems.Add(listItem);
    }

    protected void DestroyListItem(ListItem<TDataType> item)
    {
        Destroy(item.gameObject);

        // RemoveListItem takes the item out of listItems before calling this, so removing B from
        // [A, B, C] moves C's Index from 2 to 1.
        for(int i = item.Index; i < listItems.Count; ++i)
        {
            listItems[i].Index--;
        }
    }

    protected void UpdateListItem(Predicate<TDataType> condition, TDataType Data)
    {
        foreach (var item in listItems)
        {
            if(condition(item.Data))
            {
                item.SetData(Data);
            }
        }
    }

    protected void InvalidateListItemData(TDataType Data)
    {
        foreach (var item in listItems)
        {
            // Matches by reference and passes the same object back through SetData, so an item
            // whose data object changed redraws through OnDataSet.
            if(item.Data == Data)
            {
                item.SetData(Data);
            }
        }
    }

    public virtual void RemoveListItem(int index)
    {
        // Selection positions are fixed before the list changes: with [0, 3] selected, removing
        // index 1 drops nothing and turns 3 into 2, giving [0, 2].
        SelectedIndexes.Remove(index);
        for(int i = 0; i < SelectedIndexes.Count; ++i)
        {
            if(SelectedIndexes[i] > index)
            {
                SelectedIndexes[i]--;
            }
        }

        ListItem<TDataType> removed = listItems[index];
        listItems.RemoveAt(index);
        DestroyListItem(removed);
    }

    public virtual void RemoveListItem(TDataType item)
    {
        // Matches by data reference; only the first item holding that object is removed, and an
        // unmatched object does nothing.
        int index = listItems.FindIndex((ListItem<TDataType> listItem) => 
        {
            return listItem.Data == item;
        });
        if(index > -1)
        {
            RemoveListItem(index);
        }
    }

    public virtual void RemoveListItem(ListItem<TDataType> item)
    {
        int index = listItems.IndexOf(item);
        if(index > -1)
        {
            RemoveListItem(index);
        }
    }

    public void Clear()
    {
        foreach (var listItem in listItems)
        {
            DestroyListItem(listItem);
        }
        listItems.Clear();
        SelectedIndexes.Clear();
    }

    public List<TDataType> GetSelectionData()
    {
        List<TDataType> ret = new List<TDataType>();
        foreach(int index in SelectedIndexes)
        {
            ret.Add(listItems[index].Data);
        }

        return ret;
    }

    public List<TDataType> GetListData()
    {
        List<TDataType> ret = new List<TDataType>();
        foreach (var item in listItems)
        {
            ret.Add(item.Data);
        }

        return ret;
    }

    public ListItem<TDataType> GetListItem(int index)
    {
        if (null != listItems[index])
        {
            return listItems[index];
        }

        return null;
    }

    public void SelectItem(int index)
    {
        if (null != listItems[index])
        {
            OnListItemActivated(listItems[index]);
        }
    }

    protected void OnListItemActivated(ListItem<TDataType> item)
    {
        if(SelectionType != ListSelectionType.None)
        {
            bool selectionChanged = false;

            // toggle it's select state
            if(AllowDeselection && item.Selected)
            {
                // With AllowDeselection, activating a selected item deselects it; without it, a
                // selected item stays selected and only OnItemChosen fires below.
                item.Selected = false;
                selectionChanged = true;
                SelectedIndexes.Remove(item.Index);
            }
            else if(!item.Selected)
            {
                selectionChanged = true;
                item.Selected = true;
                SelectedIndexes.Add(item.Index);
            }

            // if it's selected - if single - clear the others
            if(item.Selected)
            {
                // Single mode unselects every other item, so SelectedIndexes ends up holding only
                // this item's position.
                if(SelectionType == ListSelectionType.Single)
                {
                    foreach(ListItem<TDataType> other in listItems)
                    {
                        if(other != item && other.Selected)
                        {
                            other.Selected = false;
                            selectionChanged = true;
                            SelectedIndexes.Remove(other.Index);
                        }
                    }
                }
                OnItemChosen(item.Index, item.Data);
            }

            if(selectionChanged)
            {
                OnSelectionChanged();
            }
        }
        else
        {
            OnItemChosen(item.Index, item.Data);
        }
    }
}
