// Stand-in for the engine's EventSystem pointer processing (engine not rebuilt; nothing is drawn, so there is no
// raycast): the host names the GameObject under the pointer and this class calls its handlers in the engine's order.
// Each event goes to the first object up the parent chain (from the target) that has an active and enabled handler
// for it; every such handler on that object is called. Press: down. Move: begin-drag once the pointer is 10 pixels
// from where it was pressed, then drag. Release: up, click (only if the object that took the press is the target's
// click handler and no other object took the drag), end-drag. One pointer at a time; the same PointerEventData is
// updated for the whole press, as the engine does.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        private const float DragThreshold = 10f;

        private static PointerEventData current;
        private static GameObject target;
        private static GameObject pressed;
        private static GameObject dragged;
        private static Vector2 pressPosition;
        private static bool dragging;
        private static bool eligibleForClick;

        /// <summary>An active object of the loaded scenes with this name (or path), or null.</summary>
        public static GameObject FindByName(string name)
        {
            return GameObject.Find(name);
        }

        /// <summary>Press and release on the object at its own position; true when a click handler was called.</summary>
        public static bool Click(GameObject go)
        {
            return Click(go, ScreenPosition(go));
        }

        public static bool Click(GameObject go, Vector2 position)
        {
            Press(go, position);
            return Release(position);
        }

        /// <summary>Press, one move and release; true when a drag began (the move was at least 10 pixels).</summary>
        public static bool Drag(GameObject go, Vector2 from, Vector2 to)
        {
            Press(go, from);
            Move(to);
            bool began = dragging;
            Release(to);
            return began;
        }

        /// <summary>Puts the pointer down on the object (a press still held is released first).</summary>
        public static void Press(GameObject go, Vector2 position)
        {
            if (current != null)
                Release();
            current = new PointerEventData();
            current.position = position;
            current.delta = Vector2.zero;
            target = go;
            pressPosition = position;
            dragging = false;
            eligibleForClick = true;
            pressed = ExecuteHierarchy<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e));
            if (pressed == null)
                pressed = FindHandler<IPointerClickHandler>(go);
            dragged = FindHandler<IDragHandler>(go);
        }

        /// <summary>Moves the held pointer; does nothing when no press is held or the position is unchanged.</summary>
        public static void Move(Vector2 position)
        {
            if (current == null || position == current.position)
                return;
            current.delta = position - current.position;
            current.position = position;
            if (dragged == null)
                return;
            if (!dragging && (position - pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                Execute<IBeginDragHandler>(dragged, (h, e) => h.OnBeginDrag(e));
                dragging = true;
            }
            if (!dragging)
                return;
            if (pressed != dragged)
            {
                // Another object took the drag: the pressed one is released and can no longer be clicked.
                Execute<IPointerUpHandler>(pressed, (h, e) => h.OnPointerUp(e));
                eligibleForClick = false;
                pressed = null;
            }
            Execute<IDragHandler>(dragged, (h, e) => h.OnDrag(e));
        }

        /// <summary>Lifts the held pointer where it is; true when a click handler was called.</summary>
        public static bool Release()
        {
            return current != null && Release(current.position);
        }

        public static bool Release(Vector2 position)
        {
            if (current == null)
                return false;
            current.delta = position - current.position;
            current.position = position;
            Execute<IPointerUpHandler>(pressed, (h, e) => h.OnPointerUp(e));
            bool clicked = false;
            if (eligibleForClick && pressed != null && pressed == FindHandler<IPointerClickHandler>(target))
                clicked = Execute<IPointerClickHandler>(pressed, (h, e) => h.OnPointerClick(e));
            if (dragging)
                Execute<IEndDragHandler>(dragged, (h, e) => h.OnEndDrag(e));
            ResetState();
            return clicked;
        }

        /// <summary>A scroll over the object; true when a scroll handler was called.</summary>
        public static bool Scroll(GameObject go, Vector2 position)
        {
            var data = new PointerEventData();
            data.position = position;
            data.delta = Vector2.zero;
            return ExecuteHierarchy<IScrollHandler>(go, (h, e) => h.OnScroll(e), data) != null;
        }

        internal static void ResetState()
        {
            current = null;
            target = null;
            pressed = null;
            dragged = null;
            dragging = false;
            eligibleForClick = false;
        }

        private static Vector2 ScreenPosition(GameObject go)
        {
            // Objects of a screen-space canvas have their position in screen pixels.
            return go ? (Vector2)go.transform.position : Vector2.zero;
        }

        private static GameObject FindHandler<T>(GameObject go) where T : class
        {
            for (var t = go ? go.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                    return t.gameObject;
            }
            return null;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject go, Action<T, PointerEventData> call, PointerEventData data = null)
            where T : class
        {
            for (var t = go ? go.transform : null; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, call, data))
                    return t.gameObject;
            }
            return null;
        }

        private static bool Execute<T>(GameObject go, Action<T, PointerEventData> call, PointerEventData data = null)
            where T : class
        {
            var handlers = Handlers<T>(go);
            foreach (var handler in handlers)
            {
                // As the engine does, an exception in one handler is reported and does not stop the others.
                try
                {
                    call(handler, data ?? current);
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
            return handlers.Count > 0;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            if (!go || !go.activeInHierarchy)
                return list;
            foreach (var component in go.GetComponents<Component>())
            {
                var handler = component as T;
                var behaviour = component as Behaviour;
                if (handler != null && (behaviour == null || behaviour.isActiveAndEnabled))
                    list.Add(handler);
            }
            return list;
        }
    }
}
