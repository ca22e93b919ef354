// Stand-in for UnityEngine.UI.CanvasScaler (engine not rebuilt): each Update hands its scale factor to the Canvas
// on the same object (the game's subclass sets scaleFactor from the screen's dpi).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private float m_ScaleFactor = 1f;

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = Mathf.Max(0.01f, value); }
        }

        protected virtual void Update()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas != null)
                canvas.scaleFactor = m_ScaleFactor;
        }
    }
}
