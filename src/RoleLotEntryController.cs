/*
 * Shows a role's name in its color, with its share of the lots.
 */
using TMPro;
using UnityEngine;

public class RoleLotEntryController : MonoBehaviour {
  public TextMeshProUGUI RoleNameLabel;
  public TextMeshProUGUI OddsLabel;
  public TextMeshProUGUI LotsLabel;

  public void SetData(Role role, RoleLotInfo lotInfo) {
    RoleNameLabel.SetText(role.Name);
    RoleNameLabel.color = role.Color;
    // The percentage is lots over total lots, rounded, so 1 of 3 lots shows 33% and "1 / 3".
    OddsLabel.SetText(Mathf.RoundToInt((float)lotInfo.Lots/(float)lotInfo.TotalLots * 100) + "%");
    LotsLabel.SetText(string.Format("{0} / {1}", lotInfo.Lots, lotInfo.TotalLots));
  }

}
