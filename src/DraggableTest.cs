/*
 * Moves its RectTransform horizontally by each drag step while begin and end drag do nothing;
 * Start also adds an EventTrigger component.
 */
using UnityEngine;
  using UnityEngine.EventSystems;
  using UnityEngine.UI;
  
  public class DraggableTest : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
      private RectTransform m_transform;
      void Start() 
      {
          m_transform = GetComponent<RectTransform>();
    
          gameObject.AddComponent<EventTrigger>();
      }
    
      public void OnDrag(PointerEventData eventData)
      {
          // Only the x delta is applied, so vertical pointer movement is ignored.
          m_transform.position += new Vector3(eventData.delta.x, 0);
      }
    
      #region IBeginDragHandler implementation
      public void OnBeginDrag(PointerEventData evt)
      {

      }
      #endregion
    
      #region IEndDragHandler implementation
    
      public void OnEndDrag(PointerEventData evt)
      {

    }
    #endregion
}
