/*
 * Shows one panel and its matching header at a time, chosen by Index. The previous and next
 * buttons stop at the ends, or wrap around when Circular is set.
 */
using TMPro;
using UnityEngine;

public class RoleDetailsPanelController : MonoBehaviour {
  public RectTransform PanelContainer;
  public RectTransform HeaderContainer;
  public TextMeshProUGUI RoleNameLabel;
  public int Index;
  public bool Circular;

  private void OnEnable() {
    UpdatePanel();
  }
  /// <summary>
  /// At index 0 this wraps to the last child when Circular is set and otherwise stays put; an empty
  /// container wraps to -1 and shows nothing.
  /// </summary>
  public void PreviousPanel() {
    if (Index == 0) {
      if (Circular) {
        Index = PanelContainer.childCount - 1;
      }
    } else {
      Index--;
    }
    UpdatePanel();
  }
  public void NextPanel() {
    if (Index + 1 > PanelContainer.childCount - 1) {
      if (Circular) {
        Index = 0;
      }
    } else {
      Index++;
    }
    UpdatePanel();
  }

  public void UpdatePanel() {
    for (var i = 0; i < PanelContainer.childCount; i++) {
      PanelContainer.GetChild(i).gameObject.SetActive(i == Index);
      HeaderContainer.GetChild(i).gameObject.SetActive(i == Index);
    }
  }
  public void SetRole(Role role) {
    RoleNameLabel.SetText(role.Name);
    RoleNameLabel.color = role.Color;
  }
}
