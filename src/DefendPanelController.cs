/*
 * Fills FirstLine from a localized template, replacing %name% with Name, then activates the panel;
 * Hide deactivates it.
 */
using TMPro;
using UnityEngine;

public class DefendPanelController : UIController
{
    public TextMeshProUGUI FirstLine;
    public TextMeshProUGUI SecondLine;
    public string Name;

    public void Show()
    {
        FirstLine.SetText(l10n("GUI_XSTART_DEFENSE_P1").Replace("%name%", Name));

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
