/*
 * On start, scrolls a dropdown's option list so the selected option is in view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class DropdownAutoscrollSelected : MonoBehaviour {

	// Use this for initialization
	void Start () {
        ScrollToSelectedItem();
	}


    void ScrollToSelectedItem() {
        ScrollRect scrollRect = GetComponent<ScrollRect>();
        Dropdown dropdown = GetComponentInParent<Dropdown>();

        if (scrollRect != null && dropdown != null) {
            int index = -1;

            List<Dropdown.OptionData> list = dropdown.options;
            if (list != null && list.Count > 0) {

                index = dropdown.value;
                if (index > -1) {
                    // A normalized value of 1 is the top, so the index maps linearly from top to
                    // bottom; e.g. 5 options at index 2 give 1 - 2/4 = 0.5. A single option stays
                    // at the top, which also avoids dividing by zero.
                    float position = list.Count > 1 ? 1.0f - (float)index / (float)(list.Count - 1) : 1.0f;
                    Vector2 screenPos = new Vector2(0, position);
                    scrollRect.normalizedPosition = screenPos;
                }
            }
        }
    }

}
