/*
 * Holds a reference to a scrolling TextMeshPro label and adds no behaviour.
 */
using UnityEngine;
using TMPro;

public class ScrollingTextController : UIController
{
    public TextMeshProUGUI scrollingText;
}
