/*
 * Makes the panel draggable sideways by registering begin, drag and end handlers on the required
 * EventTrigger at start. Each handler logs how far the pointer has moved from where it was
 * pressed. The drag handler also shifts anchoredPosition by the step's x delta.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems; 

[RequireComponent(typeof(EventTrigger))] 
public class SlidePanelTest : MonoBehaviour 
{ 
    EventTrigger eventTrigger_;

    void Start()
    {
        eventTrigger_ = GetComponent<EventTrigger>();

        AddEventTrigger(EventTriggerType.BeginDrag, HandleBeginDrag);
        AddEventTrigger(EventTriggerType.Drag, HandleDrag);
        AddEventTrigger(EventTriggerType.EndDrag, HandleEndDrag);

        RectTransform t = GetComponent<RectTransform>();
        Vector2 org = t.anchoredPosition;
    }

    void HandleBeginDrag(BaseEventData evtData)
    {
        // The cast yields null for events that are not pointer events; drag triggers deliver
        // PointerEventData.
        PointerEventData data = evtData as PointerEventData;

        // This is pressPosition minus position, so dragging right gives a negative x; e.g. pressed
        // at 100 and now at 160 gives -60.
        Vector2 totalDelta = data.pressPosition - data.position;
	    Debug.LogFormat("Begin Drag: totalDelta {0}", totalDelta);
    }

    void HandleDrag(BaseEventData evtData)
    {
        PointerEventData data = evtData as PointerEventData;

	    Vector2 totalDelta = data.pressPosition - data.position;
	    Debug.LogFormat("Drag: totalDelta {0}", totalDelta);

        RectTransform t = GetComponent<RectTransform>();

	    // Only x changes and y keeps its value, so the panel slides horizontally.
	    t.anchoredPosition = new Vector2(t.anchoredPosition.x + data.delta.x, t.anchoredPosition.y);
    }
    
    void HandleEndDrag(BaseEventData evtData)
    {
        PointerEventData data = evtData as PointerEventData;

        Vector2 totalDelta = data.pressPosition - data.position;
	    Debug.LogFormat("End Drag: totalDelta {0}", totalDelta);
    }

    /// <summary>
    /// Each call adds a new entry, so registering the same type twice adds a second entry instead
    /// of replacing the first.
    /// </summary>
    private void AddEventTrigger(EventTriggerType triggerType, UnityAction<BaseEventData> callback)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = triggerType;
        entry.callback.AddListener(callback);
        eventTrigger_.triggers.Add(entry);
    }


    void Update()
    {

    }


}
