/*
 * Base for one row of a ListController. A subclass fills its UI in OnDataSet and calls
 * RaiseOnItemActivated on user input, and the controller is subscribed to that event. The
 * controller assigns Index and drives Selected, whose setter calls OnSelectedStateChanged only
 * when the value actually changes.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base class that a game specific list item would derive from - can invoke OnItemActivated to make item choosable.
/// </summary>
/// <typeparam name="TDataType">The data object that is being displayed in the list</typeparam>
public abstract class ListItem<TDataType> : UIController
{
    [HideInInspector]
    public int Index;

    public TDataType Data;

    public event Action<ListItem<TDataType>> OnItemActivated = (ListItem<TDataType> a) => { };

    // should be overwritten to populate the list item's UI with the content of the data object
    protected abstract void OnDataSet(TDataType data);

    protected void RaiseOnItemActivated()
    {
        OnItemActivated(this);
    }

    protected bool selected_ = false;
    public bool Selected
    {
        get
        {
            return selected_;
        }
        set
        {
            if(selected_ != value)
            {
                selected_ = value;
                OnSelectedStateChanged();
            }
        }
    }

    /// <summary>
    /// Used to reflect if the list item is being 
    /// </summary>
    protected virtual void OnSelectedStateChanged()
    {
    }

    public void SetData(TDataType data)
    {
        // Data is assigned before OnDataSet runs, so overrides may read either the argument or
        // Data.
        Data = data;
        OnDataSet(data);
    }
}
