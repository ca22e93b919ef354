// Stand-in for UnityEngine.Collision2D, ContactPoint2D and RaycastHit2D (engine not rebuilt): what contacts and queries report.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point, Vector2 normal)
        {
            this.point = point;
            this.normal = normal;
        }

        public Vector2 point { get; }

        /// <summary>Points away from the other collider, toward the receiver's own collider.</summary>
        public Vector2 normal { get; }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider, ContactPoint2D[] contacts)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            this.contacts = contacts;
        }

        /// <summary>The other object's collider.</summary>
        public Collider2D collider { get; }

        /// <summary>The receiver's own collider.</summary>
        public Collider2D otherCollider { get; }

        public ContactPoint2D[] contacts { get; }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
            this.fraction = fraction;
        }

        public Collider2D collider { get; }

        public Vector2 point { get; }

        public Vector2 normal { get; }

        public float distance { get; }

        /// <summary>distance as a part of the cast's length (0..1).</summary>
        public float fraction { get; set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
