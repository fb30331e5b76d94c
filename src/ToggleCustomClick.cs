/*
 * A Toggle that runs the base click handling first and then passes itself to OnToggleClicked,
 * whose default does nothing.
 */
using System;
using UnityEngine;

public class ToggleCustomClick : UnityEngine.UI.Toggle
{

    public Action<ToggleCustomClick> OnToggleClicked = _ => { };

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        OnToggleClicked(this);
    }
}
