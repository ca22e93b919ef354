// Stand-in for UnityEngine.Renderer, SpriteRenderer and LineRenderer (engine not rebuilt): what is drawn, kept as data
// (visibility, material, sprite, tint, flips, line points); nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        [NonSerialized] private Material _instance;

        /// <summary>Whether the renderer draws; a switched-off renderer shows nothing on the screen.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>The material asset as assigned, shared with every renderer that uses it.</summary>
        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                _instance = null;
            }
        }

        /// <summary>
        /// This renderer's own material: the first read copies the shared material (as the engine does), so changes
        /// made through it stay with this renderer.
        /// </summary>
        public Material material
        {
            get
            {
                if (!m_Material)
                    return null;
                if (!_instance || !ReferenceEquals(_instance, m_Material))
                {
                    _instance = new Material(m_Material);
                    _instance.name = m_Material.name + " (Instance)";
                    m_Material = _instance;
                }
                return _instance;
            }
            set { sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;
        [SerializeField] private bool m_FlipY;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool flipX
        {
            get { return m_FlipX; }
            set { m_FlipX = value; }
        }

        public bool flipY
        {
            get { return m_FlipY; }
            set { m_FlipY = value; }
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
