/*
 * Holds the dialog prefab that UIController.ShowDialog copies; a UIController that shows dialogs
 * has this component on its own game object.
 */
using UnityEngine;

public class DialogProvider : MonoBehaviour
{
    public DialogController Prefab;
}
