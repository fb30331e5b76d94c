/*
 * Holds the role name and odds labels for one water wheel slot.
 */
using TMPro;
using UnityEngine;

public class WaterWheelRoleController : MonoBehaviour
{
    public TextMeshProUGUI RoleLabel;
    public TextMeshProUGUI OddsLabel;
}
