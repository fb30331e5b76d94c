using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LongTextController is a controller that controls a view for showing long text
/// in the <see cref="LongTextListController"/>.
/// </summary>
/// <seealso cref="UIController" />
public class LongTextController : UIController
{
    public LongTextListController longTextListController;
    public Scrollbar scrollbar;
    /// <summary>
    /// The text part entry names to show in the list.
    /// </summary>
    public string[] textPartEntryNames;

    /// <summary>
    /// Called when the GameObject this component is attached to is enabled.
    /// </summary>
    private void OnEnable()
    {
        if(longTextListController.Count < 1)
        {
            RefreshList();
        }
    }

    /// <summary>
    /// Refreshes the long text list.
    /// </summary>
    public void RefreshList()
    {
        Debug.LogFormat("Populating Long Text Controller.");
        List<string> longTextParts = new List<string>();
        foreach(string textPartEntryName in textPartEntryNames)
        {
            string text = l10n(textPartEntryName);
            longTextParts.Add(text);
        }

        foreach(string longTextPart in longTextParts)
        {
            longTextListController.AddItem(longTextPart);
        }

        StartCoroutine(ScrollToTop());
    }

    public void Clear()
    {
        longTextListController.Clear();
    }

    /// <summary>
    /// Coroutine to scroll the list to the top on show.
    /// </summary>
    IEnumerator ScrollToTop()
    {
        yield return new WaitForEndOfFrame();
        scrollbar.value = 1f;
    }
}
