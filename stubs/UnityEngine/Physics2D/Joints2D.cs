// Stand-in for UnityEngine.DistanceJoint2D and HingeJoint2D (engine not rebuilt). Both hold their settings; an enabled
// DistanceJoint2D also pulls its object's dynamic body each physics step (see Physics2D.Simulate).
using System;

namespace UnityEngine
{
    public class DistanceJoint2D : Behaviour
    {
        [SerializeField] private Rigidbody2D m_ConnectedBody;
        [SerializeField] private bool m_AutoConfigureDistance = true;
        [SerializeField] private bool m_AutoConfigureConnectedAnchor = true;
        [SerializeField] private float m_Distance = 1f;
        [SerializeField] private bool m_MaxDistanceOnly;
        [SerializeField] private Vector2 m_Anchor;
        [SerializeField] private Vector2 m_ConnectedAnchor;
        [SerializeField] private bool m_EnableCollision;

        [NonSerialized] private bool _configured;

        /// <summary>The other body; null ties the joint to a fixed point in the world (connectedAnchor in world space).</summary>
        public Rigidbody2D connectedBody
        {
            get { return m_ConnectedBody; }
            set { m_ConnectedBody = value; }
        }

        public bool autoConfigureDistance
        {
            get { return m_AutoConfigureDistance; }
            set { m_AutoConfigureDistance = value; }
        }

        public bool autoConfigureConnectedAnchor
        {
            get { return m_AutoConfigureConnectedAnchor; }
            set { m_AutoConfigureConnectedAnchor = value; }
        }

        public float distance
        {
            get { return m_Distance; }
            set { m_Distance = value; }
        }

        /// <summary>True: a rope (at most distance); false: a rod (exactly distance).</summary>
        public bool maxDistanceOnly
        {
            get { return m_MaxDistanceOnly; }
            set { m_MaxDistanceOnly = value; }
        }

        /// <summary>In this object's local space.</summary>
        public Vector2 anchor
        {
            get { return m_Anchor; }
            set { m_Anchor = value; }
        }

        /// <summary>In the connected body's local space, or in world space when there is no connected body.</summary>
        public Vector2 connectedAnchor
        {
            get { return m_ConnectedAnchor; }
            set { m_ConnectedAnchor = value; }
        }

        /// <summary>Whether the two joined bodies still collide with each other.</summary>
        public bool enableCollision
        {
            get { return m_EnableCollision; }
            set { m_EnableCollision = value; }
        }

        internal override void OnEngineEnable()
        {
            _configured = false;
            Physics2D.AddJoint(this);
        }

        internal override void OnEngineDisable()
        {
            Physics2D.RemoveJoint(this);
        }

        internal override void OnEngineDestroy()
        {
            Physics2D.RemoveJoint(this);
        }

        internal Vector2 WorldAnchor()
        {
            return transform.TransformPoint(new Vector3(m_Anchor.x, m_Anchor.y, 0f));
        }

        internal Vector2 WorldConnectedAnchor()
        {
            if (m_ConnectedBody == null)
                return m_ConnectedAnchor;
            return m_ConnectedBody.transform.TransformPoint(new Vector3(m_ConnectedAnchor.x, m_ConnectedAnchor.y, 0f));
        }

        /// <summary>Keeps the own dynamic body within (or at) distance of the connected anchor.</summary>
        internal void Apply()
        {
            var body = GetComponent<Rigidbody2D>();
            if (body == null || body.bodyType != RigidbodyType2D.Dynamic)
                return;
            if (!_configured)
            {
                _configured = true;
                if (m_AutoConfigureConnectedAnchor)
                {
                    var world = WorldAnchor();
                    m_ConnectedAnchor = m_ConnectedBody == null ? world : (Vector2)m_ConnectedBody.transform.InverseTransformPoint(world);
                }
                if (m_AutoConfigureDistance)
                    m_Distance = (WorldAnchor() - WorldConnectedAnchor()).magnitude;
            }
            var d = WorldAnchor() - WorldConnectedAnchor();
            float len = d.magnitude;
            if (len < 1e-6f)
                return;
            if (m_MaxDistanceOnly && len <= m_Distance)
                return;
            float nx = d.x / len;
            float ny = d.y / len;
            float excess = len - m_Distance;
            body.Shift(-nx * excess, -ny * excess, excess > 0f ? -nx : nx, excess > 0f ? -ny : ny);
            if (!m_MaxDistanceOnly)
            {
                // a rod also stops motion along it toward the anchor
                var v = body.velocity;
                float vn = v.x * nx + v.y * ny;
                body.velocity = v - new Vector2(nx, ny) * vn;
            }
        }
    }

    public class HingeJoint2D : Behaviour
    {
        [SerializeField] private Rigidbody2D m_ConnectedBody;
        [SerializeField] private bool m_AutoConfigureConnectedAnchor = true;

        public Rigidbody2D connectedBody
        {
            get { return m_ConnectedBody; }
            set { m_ConnectedBody = value; }
        }

        public bool autoConfigureConnectedAnchor
        {
            get { return m_AutoConfigureConnectedAnchor; }
            set { m_AutoConfigureConnectedAnchor = value; }
        }
    }
}
