/*
 * Holds the target menu's filter tabs and toggles. Code here sets only the faction tab's
 * visibility and its icon.
 */
using UnityEngine;
using UE = UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TargetMenuFilterController : MonoBehaviour
{
    public GameObject AllTab;
    public GameObject GraveyardTab;
    public GameObject FactionTab;
    public GameObject TargetTab;

    public Toggle AllToggle;
    public Toggle GraveyardToggle;
    public Toggle FactionToggle;
    public Toggle TargetToggle;

    public Image FactionIcon;

    public void SetFactionTabEnabled(bool isEnabled)
    {
        FactionTab.SetActive(isEnabled);
    }

    public void SetFactionIcon(UE.Sprite sprite)
    {
        FactionIcon.sprite = sprite;
    }
}
