/*
 * Forwards pointer, drag and scroll callbacks received by this object to public delegates, letting
 * other code react to them without implementing the handler interfaces itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class DragEventRedirect : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IScrollHandler {
    /// <summary>
    /// Each delegate starts as an empty delegate so the handlers below can invoke it without a null
    /// check; assigning null replaces that and makes the call throw.
    /// </summary>
    public Action<PointerEventData> Drag = delegate {};
    public Action<PointerEventData> Down = delegate {};
    public Action<PointerEventData> Up = delegate {};
    public Action<PointerEventData> BeginDrag = delegate {};
    public Action<PointerEventData> EndDrag = delegate {};
    public Action<PointerEventData> Scroll = delegate {};

    public void OnBeginDrag (PointerEventData eventData) {
        BeginDrag(eventData);
    }

    public void OnDrag (PointerEventData eventData) {
        Drag(eventData);
    }

    public void OnEndDrag (PointerEventData eventData) {
        EndDrag(eventData);
    }

    public void OnPointerDown (PointerEventData eventData) {
        Down(eventData);
    }

    public void OnPointerUp (PointerEventData eventData) {
        Up(eventData);
    }

    public void OnScroll (PointerEventData eventData) {
        Scroll(eventData);
    }
}
