/*
 * Forwards drag, press and release events received on a body's object to the DragPoint that added
 * this handler, so grabbing the body drags it through that point.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragPointEventHandler : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public DragPoint point;

    public void OnDrag(PointerEventData eventData)
    {
        point.OnDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        point.OnPointerDown(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        point.OnPointerUp(eventData);
    }
}
