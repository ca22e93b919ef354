// Stand-in for UnityEngine.Rigidbody2D (engine not rebuilt): plain 2D physics body. Its position and rotation are the
// transform's world position (x, y) and z angle; Physics2D.Simulate moves it once per fixed step. Mass is 1.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        private const float Mass = 1f;

        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private RigidbodyConstraints2D m_Constraints;

        [NonSerialized] private Vector2 _velocity;
        [NonSerialized] private float _angularVelocity;
        [NonSerialized] private float _inertia = -1f; // below zero: not set, taken from the colliders' shapes
        [NonSerialized] private Vector2 _force;
        [NonSerialized] private bool _hasMovePosition;
        [NonSerialized] private Vector2 _movePosition;
        [NonSerialized] private bool _hasMoveRotation;
        [NonSerialized] private float _moveRotation;

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set
            {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static)
                {
                    _velocity = Vector2.zero;
                    _angularVelocity = 0f;
                }
            }
        }

        public Vector2 velocity
        {
            get { return _velocity; }
            set
            {
                if (m_BodyType != RigidbodyType2D.Static)
                    _velocity = value;
            }
        }

        /// <summary>Degrees per second, counter-clockwise.</summary>
        public float angularVelocity
        {
            get { return _angularVelocity; }
            set
            {
                if (m_BodyType != RigidbodyType2D.Static)
                    _angularVelocity = value;
            }
        }

        public float gravityScale
        {
            get { return m_GravityScale; }
            set { m_GravityScale = value; }
        }

        public RigidbodyConstraints2D constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public float inertia
        {
            get { return _inertia >= 0f ? _inertia : ShapeInertia(); }
            set { _inertia = Math.Max(0f, value); }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set
            {
                var p = transform.position;
                transform.position = new Vector3(value.x, value.y, p.z);
                Physics2D.Invalidate();
            }
        }

        /// <summary>Degrees around z.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set
            {
                var e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
                Physics2D.Invalidate();
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
                return;
            if (mode == ForceMode2D.Impulse)
                _velocity += force / Mass;
            else
                _force += force;
        }

        /// <summary>A force at a world point: the part off the centre also turns the body (by its inertia).</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
                return;
            AddForce(force, mode);
            float i = inertia;
            if (i <= 0f)
                return;
            var r = position - this.position;
            float torque = r.x * force.y - r.y * force.x;
            float scale = mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime;
            _angularVelocity += torque / i * scale * (float)(180.0 / Math.PI);
        }

        /// <summary>Velocity of a world point carried by the body: linear plus the turn around the body's position.</summary>
        public Vector2 GetPointVelocity(Vector2 point)
        {
            var r = point - position;
            float w = _angularVelocity * (float)(Math.PI / 180.0);
            return new Vector2(_velocity.x - w * r.y, _velocity.y + w * r.x);
        }

        /// <summary>Moves the body to this position at the next physics step.</summary>
        public void MovePosition(Vector2 position)
        {
            _hasMovePosition = true;
            _movePosition = position;
        }

        /// <summary>Turns the body to this angle (degrees) at the next physics step.</summary>
        public void MoveRotation(float angle)
        {
            _hasMoveRotation = true;
            _moveRotation = angle;
        }

        /// <summary>
        /// Casts the body's solid colliders along direction (up to distance) against every other collider; the hits,
        /// nearest first and one per collider, go into results. Returns their count.
        /// </summary>
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            var own = new List<Shape2D>();
            foreach (var c in Physics2D.ActiveColliders())
            {
                Rigidbody2D body;
                var shape = c.QueryShape(out body);
                if (!c.isTrigger && ReferenceEquals(body, this))
                    own.Add(shape);
            }
            return Physics2D.CastShapes(own, direction, distance, results, this, false);
        }

        /// <summary>Whether any collider of this body touched any other collider at the last physics step.</summary>
        public bool IsTouchingLayers()
        {
            return Physics2D.IsTouching(this);
        }

        internal override void OnEngineEnable()
        {
            Physics2D.AddBody(this);
        }

        internal override void OnEngineDisable()
        {
            _hasMovePosition = false;
            _hasMoveRotation = false;
            Physics2D.RemoveBody(this);
        }

        internal override void OnEngineDestroy()
        {
            Physics2D.RemoveBody(this);
        }

        /// <summary>One fixed step of motion: forces and gravity for a dynamic body, velocity and Move targets for both kinds that move.</summary>
        internal void Integrate(float dt, Vector2 gravity)
        {
            if (m_BodyType == RigidbodyType2D.Static)
            {
                _hasMovePosition = false;
                _hasMoveRotation = false;
                _force = Vector2.zero;
                return;
            }
            if (m_BodyType == RigidbodyType2D.Dynamic)
                _velocity += (gravity * m_GravityScale + _force / Mass) * dt;
            _force = Vector2.zero;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
                _velocity.x = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
                _velocity.y = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
                _angularVelocity = 0f;

            if (_hasMovePosition)
            {
                position = _movePosition;
                _hasMovePosition = false;
            }
            else if (_velocity.x != 0f || _velocity.y != 0f)
            {
                position = position + _velocity * dt;
            }

            if (_hasMoveRotation)
            {
                rotation = _moveRotation;
                _hasMoveRotation = false;
            }
            else if (_angularVelocity != 0f)
            {
                rotation = rotation + _angularVelocity * dt;
            }
        }

        /// <summary>Shifts the body (push-out, joints), keeping frozen axes, and drops the velocity going against normal (nx, ny) if given.</summary>
        internal void Shift(float dx, float dy, float nx, float ny)
        {
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
                dx = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
                dy = 0f;
            if (dx != 0f || dy != 0f)
                position = position + new Vector2(dx, dy);
            float vn = _velocity.x * nx + _velocity.y * ny;
            if (vn < 0f)
                _velocity -= new Vector2(nx, ny) * vn;
        }

        private float ShapeInertia()
        {
            float sum = 0f;
            foreach (var c in GetComponentsInChildren<Collider2D>())
            {
                if (!ReferenceEquals(c.attachedRigidbody, this))
                    continue;
                var box = c as BoxCollider2D;
                if (box != null)
                    sum += Mass * (box.size.x * box.size.x + box.size.y * box.size.y) / 12f;
                var circle = c as CircleCollider2D;
                if (circle != null)
                    sum += Mass * circle.radius * circle.radius * 0.5f;
            }
            return sum;
        }
    }
}
