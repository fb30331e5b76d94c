/*
 * Reorders items on screen without changing the caller's list. It sorts a copy with the given
 * comparison, then sets each item's sibling index to its sorted position, for example the smallest
 * item gets index 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DisplayListSorter<T> where T : MonoBehaviour
{
    protected List<T> DisplayItems;
    protected Comparison<T> Comparison;

    public DisplayListSorter (List<T> displayItems, Comparison<T> comparison)
    {
        DisplayItems = displayItems;
        Comparison = comparison;
    }

    public void Sort()
    {
        var copy = new List<T>(DisplayItems);

        copy.Sort(Comparison);
        for (int i = 0; i < DisplayItems.Count; ++i)
        {
            copy[i].transform.SetSiblingIndex(i);
        }
    }
}
