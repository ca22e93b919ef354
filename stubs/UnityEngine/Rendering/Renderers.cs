// Stand-in for UnityEngine.Renderer, SpriteRenderer and LineRenderer (engine not rebuilt): what is drawn, kept as data
// (visibility, sprite, tint, line points); nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;

        /// <summary>Whether the renderer draws; a switched-off renderer shows nothing on the screen.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        internal override string ScreenText
        {
            get
            {
                if (!enabled)
                    return null;
                var text = "sprite: " + ScreenFormat.AssetName(m_Sprite);
                if (m_Color.a <= 0f)
                    text += " (transparent)";
                return text;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        // A new line has two points, both at the origin.
        [SerializeField] private Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        internal override string ScreenText
        {
            get
            {
                if (!enabled || m_Positions.Length == 0)
                    return null;
                return "line " + ScreenFormat.Point(m_Positions[0]) + "-" + ScreenFormat.Point(m_Positions[m_Positions.Length - 1]);
            }
        }
    }
}
