/*
 * Each time it is enabled, makes the object its parent's last child.
 */
using UnityEngine;

public class BringToFront : MonoBehaviour {

    void OnEnable() {
        transform.SetAsLastSibling();
    }
}
