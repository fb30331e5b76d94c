/*
 * Fills a dropdown with the localization service's languages once services are ready, and selects
 * the current UI language. OnLanguageChanged sends the picked language id to the user service only
 * when it differs from currentSelection_. The user service's change event then updates that cached
 * id, so an unchanged pick is not resent.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Collections.Generic;

public class LanguageSelectionController : UIController
{
    public TMP_Dropdown dropdown;

    private int currentSelection_;


    // Use this for initialization
    public IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        GlobalServiceLocator.UserService.OnUILanguageSettingChanged += HandleOnLanguageSettingChanged;

        PopulateDropdown();
    }


    private void OnDestroy()
    {
        if (GlobalServiceLocator.UserService != null)
        {
            GlobalServiceLocator.UserService.OnUILanguageSettingChanged -= HandleOnLanguageSettingChanged;
        }
    }


    public void PopulateDropdown()
    {
        IList<GameLanguageData> data = GlobalServiceLocator.LocalizationService.GetAllGameLanguageData();

        List<string> arr = new List<string>();
        arr.Capacity = data.Count;

        foreach (GameLanguageData d in data)
        {
            arr.Add(d.Text);
        }

        dropdown.AddOptions(arr);

        currentSelection_ = GlobalServiceLocator.LocalizationService.GetUILanguageId();

        // IndexOf finds the position in the same list the options were built from, so the dropdown
        // index and the data index line up.
        dropdown.value = data.IndexOf(GlobalServiceLocator.LocalizationService.GetGameLanguageData(currentSelection_));
    }


    public void HandleOnLanguageSettingChanged(int languageId)
    {
        if (languageId != currentSelection_)
        {
            Debug.LogFormat("Language Selection Change Detected = {0} ", languageId);

            currentSelection_ = languageId;
        }
    }


    /// <summary>
    /// Sets the language id to the user service
    /// </summary>
    public void OnLanguageChanged()
    {
        // Relies on the dropdown options keeping the GetAllGameLanguageData order set in
        // PopulateDropdown.
        int languageId = GlobalServiceLocator.LocalizationService.GetAllGameLanguageData()[dropdown.value].id;
        if(languageId != currentSelection_)
        {
            GlobalServiceLocator.UserService.SetLanguage(languageId);
        }
    }
}
