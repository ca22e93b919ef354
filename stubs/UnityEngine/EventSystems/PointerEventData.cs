// Stand-in for UnityEngine.EventSystems.PointerEventData (engine not rebuilt): the pointer state handed to the
// handlers; PointerInput keeps one instance per press and updates it as the pointer moves, as the engine does.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        internal PointerEventData()
        {
        }

        /// <summary>Screen position of the pointer, in pixels.</summary>
        public Vector2 position { get; set; }

        /// <summary>Movement since the previous pointer event.</summary>
        public Vector2 delta { get; set; }
    }
}
