// Part of the UnityEngine.Physics2D stand-in (engine not rebuilt): one fixed step of the plain world. Bodies move,
// distance joints pull, dynamic bodies are pushed out of solid colliders, then the trigger and collision messages go out.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        /// <summary>Solid shapes closer than this still count as touching (a body resting on a floor stays in contact).</summary>
        private const float ContactSkin = 0.01f;

        private const int PushPasses = 3;

        private static readonly Dictionary<PairKey, Pair> _pairs = new Dictionary<PairKey, Pair>();
        private static int _stepId;

        /// <summary>Called by the core once per fixed step, after the FixedUpdate calls.</summary>
        internal static void Simulate(float dt)
        {
            _stepId++;
            var g = gravity;
            foreach (var body in _bodies.ToArray())
            {
                if (body)
                    body.Integrate(dt, g);
            }
            foreach (var joint in _joints.ToArray())
            {
                if (joint)
                    joint.Apply();
            }

            stamp++; // transforms are taken afresh at each step
            var entries = Snapshot();
            PushOut(entries);
            var events = FindContacts(entries);
            foreach (var e in events)
                Deliver(e);
        }

        /// <summary>Whether a collider attached to body took part in a contact or trigger pair at the last step.</summary>
        internal static bool IsTouching(Rigidbody2D body)
        {
            foreach (var pair in _pairs.Values)
            {
                if (ReferenceEquals(pair.bodyA, body) || ReferenceEquals(pair.bodyB, body))
                    return true;
            }
            return false;
        }

        private sealed class Entry
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public Shape2D shape;

            public RigidbodyType2D Kind
            {
                get { return body == null ? RigidbodyType2D.Static : body.bodyType; }
            }
        }

        private static List<Entry> Snapshot()
        {
            var entries = new List<Entry>(_colliders.Count);
            foreach (var c in _colliders)
            {
                if (!c)
                    continue;
                Rigidbody2D body;
                var shape = c.QueryShape(out body);
                entries.Add(new Entry { collider = c, body = body, shape = shape });
            }
            return entries;
        }

        private static void PushOut(List<Entry> entries)
        {
            for (int pass = 0; pass < PushPasses; pass++)
            {
                bool moved = false;
                foreach (var a in entries)
                {
                    if (a.collider.isTrigger || a.Kind != RigidbodyType2D.Dynamic)
                        continue;
                    foreach (var b in entries)
                    {
                        if (b.collider.isTrigger || ReferenceEquals(a.body, b.body) || JointExcludes(a.body, b.body))
                            continue;
                        float nx;
                        float ny;
                        float depth = Shape2D.Penetration(a.shape, b.shape, out nx, out ny);
                        if (depth <= 0f)
                            continue;
                        if (b.Kind == RigidbodyType2D.Dynamic)
                        {
                            // Two overlapping dynamic bodies are pushed apart by half the depth
                            // each, whatever their masses; Unity's solver weighs each body's share
                            // by its mass.
                            a.body.Shift(nx * depth * 0.5f, ny * depth * 0.5f, nx, ny);
                            b.body.Shift(-nx * depth * 0.5f, -ny * depth * 0.5f, -nx, -ny);
                            Refresh(entries, b.body);
                        }
                        else
                        {
                            a.body.Shift(nx * depth, ny * depth, nx, ny);
                        }
                        Refresh(entries, a.body);
                        moved = true;
                    }
                }
                if (!moved)
                    break;
            }
        }

        private static void Refresh(List<Entry> entries, Rigidbody2D body)
        {
            foreach (var e in entries)
            {
                if (ReferenceEquals(e.body, body))
                    e.shape = e.collider.WorldShape();
            }
        }

        /// <summary>True when an enabled distance joint with enableCollision off ties the two bodies together.</summary>
        private static bool JointExcludes(Rigidbody2D a, Rigidbody2D b)
        {
            if (a == null || b == null)
                return false;
            foreach (var j in _joints)
            {
                if (!j || j.enableCollision || j.connectedBody == null)
                    continue;
                var own = j.GetComponent<Rigidbody2D>();
                if ((ReferenceEquals(own, a) && ReferenceEquals(j.connectedBody, b)) || (ReferenceEquals(own, b) && ReferenceEquals(j.connectedBody, a)))
                    return true;
            }
            return false;
        }

        private enum Phase
        {
            Enter,
            Stay,
            Exit
        }

        private struct ContactEvent
        {
            public Pair pair;
            public Phase phase;
        }

        private static List<ContactEvent> FindContacts(List<Entry> entries)
        {
            var started = new List<ContactEvent>();
            var ended = new List<ContactEvent>();
            for (int i = 0; i < entries.Count; i++)
            {
                var a = entries[i];
                if (a.Kind == RigidbodyType2D.Static)
                    continue;
                for (int j = 0; j < entries.Count; j++)
                {
                    var b = entries[j];
                    if (i == j || (b.Kind != RigidbodyType2D.Static && j < i))
                        continue; // each moving pair once
                    if (a.body != null && ReferenceEquals(a.body, b.body))
                        continue;
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    if (!trigger && a.Kind != RigidbodyType2D.Dynamic && b.Kind != RigidbodyType2D.Dynamic)
                        continue;
                    if (!trigger && JointExcludes(a.body, b.body))
                        continue;
                    float nx;
                    float ny;
                    float depth = Shape2D.Penetration(a.shape, b.shape, out nx, out ny);
                    if (trigger ? depth <= 0f : depth <= -ContactSkin)
                        continue;

                    var key = new PairKey(a.collider, b.collider);
                    Pair pair;
                    if (_pairs.TryGetValue(key, out pair) && (pair.trigger != trigger || !pair.SameEnable()))
                    {
                        ended.Add(new ContactEvent { pair = pair, phase = Phase.Exit });
                        _pairs.Remove(key);
                        pair = null;
                    }
                    bool isNew = pair == null;
                    if (isNew)
                    {
                        pair = new Pair(a.collider, b.collider, trigger);
                        _pairs[key] = pair;
                    }
                    pair.Update(a, b, nx, ny, _stepId);
                    started.Add(new ContactEvent { pair = pair, phase = isNew ? Phase.Enter : Phase.Stay });
                }
            }

            var gone = new List<PairKey>();
            foreach (var kv in _pairs)
            {
                if (kv.Value.step != _stepId)
                {
                    gone.Add(kv.Key);
                    ended.Add(new ContactEvent { pair = kv.Value, phase = Phase.Exit });
                }
            }
            foreach (var key in gone)
                _pairs.Remove(key);

            ended.AddRange(started);
            return ended;
        }

        private static void Deliver(ContactEvent e)
        {
            var p = e.pair;
            if (p.trigger)
            {
                string method = e.phase == Phase.Enter ? "OnTriggerEnter2D" : e.phase == Phase.Stay ? "OnTriggerStay2D" : "OnTriggerExit2D";
                SendToSide(p.a, p.bodyA, method, p.b);
                SendToSide(p.b, p.bodyB, method, p.a);
                return;
            }
            string name = e.phase == Phase.Enter ? "OnCollisionEnter2D" : e.phase == Phase.Stay ? "OnCollisionStay2D" : "OnCollisionExit2D";
            var none = new ContactPoint2D[0];
            // Each collision message carries one contact point, taken from the latest step,
            // whatever the shapes; Unity can report two contact points for two boxes touching
            // along an edge.
            var forA = new Collision2D(p.b, p.a, e.phase == Phase.Exit ? none : new[] { new ContactPoint2D(p.point, p.normal) });
            var forB = new Collision2D(p.a, p.b, e.phase == Phase.Exit ? none : new[] { new ContactPoint2D(p.point, -p.normal) });
            SendToSide(p.a, p.bodyA, name, forA);
            SendToSide(p.b, p.bodyB, name, forB);
        }

        /// <summary>To the collider's object, and to its body's object when that is another one.</summary>
        private static void SendToSide(Collider2D collider, Rigidbody2D body, string method, object arg)
        {
            GameObject own = null;
            if (!ReferenceEquals(collider, null) && !ReferenceEquals(collider.gameObject, null) && collider.gameObject)
            {
                own = collider.gameObject;
                Messages.Send(own, method, arg);
            }
            if (body && body.gameObject && !ReferenceEquals(body.gameObject, own))
                Messages.Send(body.gameObject, method, arg);
        }

        /// <summary>An unordered pair of colliders, compared by reference.</summary>
        private struct PairKey : IEquatable<PairKey>
        {
            private readonly Collider2D _x;
            private readonly Collider2D _y;

            public PairKey(Collider2D x, Collider2D y)
            {
                _x = x;
                _y = y;
            }

            public bool Equals(PairKey other)
            {
                return (ReferenceEquals(_x, other._x) && ReferenceEquals(_y, other._y))
                    || (ReferenceEquals(_x, other._y) && ReferenceEquals(_y, other._x));
            }

            public override bool Equals(object obj)
            {
                return obj is PairKey k && Equals(k);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(_x) ^ RuntimeHelpers.GetHashCode(_y);
            }
        }

        /// <summary>Two colliders in contact: who they are, and the latest contact point and normal (from b toward a).</summary>
        private sealed class Pair
        {
            public readonly Collider2D a;
            public readonly Collider2D b;
            public readonly bool trigger;
            private readonly int _enableA;
            private readonly int _enableB;
            public Rigidbody2D bodyA;
            public Rigidbody2D bodyB;
            public Vector2 point;
            public Vector2 normal;
            public int step;

            public Pair(Collider2D a, Collider2D b, bool trigger)
            {
                this.a = a;
                this.b = b;
                this.trigger = trigger;
                _enableA = a.enableCount;
                _enableB = b.enableCount;
            }

            public bool SameEnable()
            {
                return a.enableCount == _enableA && b.enableCount == _enableB;
            }

            public void Update(Entry x, Entry y, float nx, float ny, int stepId)
            {
                // x and y may come in either order; keep a's side as the reference
                bool flipped = !ReferenceEquals(x.collider, a);
                var ea = flipped ? y : x;
                var eb = flipped ? x : y;
                bodyA = ea.body;
                bodyB = eb.body;
                if (flipped)
                {
                    nx = -nx;
                    ny = -ny;
                }
                normal = new Vector2(nx, ny);
                point = Shape2D.ContactPoint(ea.shape, eb.shape, nx, ny);
                step = stepId;
            }
        }
    }
}
