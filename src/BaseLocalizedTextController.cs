/*
 * Base of the components that put a string table entry on a text component: once the services
 * are up it shows the localized text of Key, and shows it again whenever the UI language changes.
 * Subclasses write the text to their own kind of text component in SetText.
 */
using System.Collections;
using UnityEngine;

public abstract class BaseLocalizedTextController : MonoBehaviour
{
    public string Key;

    private bool listening_ = false;

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        GlobalServiceLocator.LocalizationService.OnUILanguageChanged += HandleOnUILanguageChanged;
        listening_ = true;

        HandleOnUILanguageChanged();
    }

    void OnDestroy()
    {
        if (listening_ && GlobalServiceLocator.Instance != null)
        {
            GlobalServiceLocator.LocalizationService.OnUILanguageChanged -= HandleOnUILanguageChanged;
        }
    }

    public abstract void SetText(string text);

    private void HandleOnUILanguageChanged()
    {
        if (!string.IsNullOrEmpty(Key))
        {
            SetText(GlobalServiceLocator.LocalizationService.GetLocalizedString(Key));
        }
    }
}
