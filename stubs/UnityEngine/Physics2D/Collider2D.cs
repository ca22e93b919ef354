// Stand-in for UnityEngine.Collider2D, BoxCollider2D and CircleCollider2D (engine not rebuilt): plain 2D shapes.
// Boxes stay axis-aligned (a rotated box counts as its axis-aligned bounding box) and are scaled with the transform;
// circles are scaled by the larger of the transform's x and y scale.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        /// <summary>Counts the times this collider joined the world, so a contact spanning a disable/enable ends and starts again.</summary>
        [NonSerialized] internal int enableCount;

        [NonSerialized] private int _cacheStamp = -1;
        [NonSerialized] private Shape2D _cachedShape;
        [NonSerialized] private Rigidbody2D _cachedBody;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set
            {
                m_Offset = value;
                Physics2D.Invalidate();
            }
        }

        /// <summary>The body this collider moves with: a Rigidbody2D on its own object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>The shape in world space, now.</summary>
        internal abstract Shape2D WorldShape();

        /// <summary>
        /// The shape and body as the physics world holds them. As in the engine (transforms synced at each physics step),
        /// a collider that does not move with a Dynamic or Kinematic body keeps the shape taken at the last step, unless
        /// the world changed through the physics API since (a collider enabled or resized, a body added or moved).
        /// Colliders of moving bodies are always taken fresh.
        /// </summary>
        internal Shape2D QueryShape(out Rigidbody2D body)
        {
            if (_cacheStamp != Physics2D.stamp)
            {
                _cachedBody = attachedRigidbody;
                _cachedShape = WorldShape();
                _cacheStamp = Physics2D.stamp;
            }
            body = _cachedBody;
            if (body != null && body.bodyType != RigidbodyType2D.Static)
                return WorldShape();
            return _cachedShape;
        }

        /// <summary>World centre of the shape (the offset carried by the transform) for the matrix m.</summary>
        internal Vector2 WorldCenter(Matrix4x4 m)
        {
            return m.MultiplyPoint3x4(new Vector3(m_Offset.x, m_Offset.y, 0f));
        }

        internal override void OnEngineEnable()
        {
            enableCount++;
            Physics2D.AddCollider(this);
            Physics2D.Invalidate();
        }

        internal override void OnEngineDisable()
        {
            Physics2D.RemoveCollider(this);
        }

        internal override void OnEngineDestroy()
        {
            Physics2D.RemoveCollider(this);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set
            {
                m_Size = value;
                Physics2D.Invalidate();
            }
        }

        internal override Shape2D WorldShape()
        {
            var m = transform.localToWorldMatrix;
            var c = WorldCenter(m);
            float w = m_Size.x * 0.5f;
            float h = m_Size.y * 0.5f;
            // the axis-aligned bounds of the transformed box: exact unless it is turned by other than a right angle
            float ex = Math.Abs(m.m00 * w) + Math.Abs(m.m01 * h);
            float ey = Math.Abs(m.m10 * w) + Math.Abs(m.m11 * h);
            return new Shape2D(c.x, c.y, ex, ey, 0f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set
            {
                m_Radius = value;
                Physics2D.Invalidate();
            }
        }

        internal override Shape2D WorldShape()
        {
            var m = transform.localToWorldMatrix;
            var c = WorldCenter(m);
            float s = (float)Math.Sqrt(Math.Max(m.m00 * m.m00 + m.m10 * m.m10, m.m01 * m.m01 + m.m11 * m.m11));
            return new Shape2D(c.x, c.y, 0f, 0f, Math.Abs(m_Radius) * s);
        }
    }
}
