/*
 * Receives drag events on this object and passes each one to both a ScrollRect and a
 * DraggableTest, so a single drag scrolls the view and moves the draggable together. Each drag
 * step is also logged with its delta.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class DragIntercept : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
    
    public DraggableTest draggableTest;

    public ScrollRect scrollRect;
		
	void Start () {
	
	}
	
	void Update () {
	
	}

    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollRect.OnBeginDrag(eventData);
        draggableTest.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log("DragIntercept::OnDrag " + eventData.delta);
        scrollRect.OnDrag(eventData);
        draggableTest.OnDrag(eventData);

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        scrollRect.OnEndDrag(eventData);
        draggableTest.OnEndDrag(eventData);
    }
}
