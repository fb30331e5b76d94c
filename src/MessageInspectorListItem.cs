/*
 * Represents one row of the message inspector. Its setters write the message id and name straight
 * into two Text elements, and a click reports the row's Index through OnItemSelected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageInspectorListItem : MonoBehaviour
{
    public Text MessageIdElement;
    public Text MessageNameElement;

    public Action<int> OnItemSelected = _ => { };

    public int Index;

    public int MessageId { set { MessageIdElement.text = value.ToString(); } }
    public string MessageName { set { MessageNameElement.text = value; } }

    public void HandleClicked()
    {
        OnItemSelected(Index);
    }
}
