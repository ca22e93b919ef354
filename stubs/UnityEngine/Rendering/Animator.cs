// Stand-in for UnityEngine.Animator (engine not rebuilt): the parameters, layer weights and speed of an animator,
// kept as data keyed by name hash; there is no controller asset and no state machine is evaluated. The host may give the
// clip a trigger plays its animation event: setting the trigger then sends that method to the animator's object.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Every name that has been hashed, so that the screen dump can print names set through a hash.
        private static readonly ConcurrentDictionary<int, string> _names = new ConcurrentDictionary<int, string>();

        [SerializeField] private float m_Speed = 1f;
        [NonSerialized] private Dictionary<int, bool> _bools;
        [NonSerialized] private Dictionary<int, float> _floats;
        [NonSerialized] private Dictionary<int, float> _floatVelocities;
        [NonSerialized] private Dictionary<int, int> _ints;
        [NonSerialized] private List<float> _layerWeights;
        [SerializeField] private List<TriggerEvent> m_TriggerEvents = new List<TriggerEvent>();

        [Serializable]
        private class TriggerEvent
        {
            public string trigger;
            public string functionName;
        }

        /// <summary>A stable hash of a parameter or state name: the same name always gives the same id, in every run.</summary>
        public static int StringToHash(string name)
        {
            // FNV-1a over the UTF-8 bytes.
            uint hash = 2166136261;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                hash ^= b;
                hash *= 16777619;
            }
            int id = unchecked((int)hash);
            _names.TryAdd(id, name ?? "");
            return id;
        }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        // ---- parameters (a trigger is a bool that stays set until it is reset) ----

        public void SetBool(string name, bool value)
        {
            Bools[StringToHash(name)] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return Bools.TryGetValue(StringToHash(name), out value) && value;
        }

        public void SetTrigger(string name)
        {
            Bools[StringToHash(name)] = true;
            if (enabled)
                foreach (var clipEvent in m_TriggerEvents.Where(e => e.trigger == name).ToArray())
                    Messages.Send(gameObject, clipEvent.functionName, null);
        }

        /// <summary>
        /// Gives the clip that the trigger plays an animation event: the engine sends the method to this object when the
        /// clip plays, here as soon as the trigger is set.
        /// </summary>
        public void AddTriggerEvent(string trigger, string functionName)
        {
            m_TriggerEvents.Add(new TriggerEvent { trigger = trigger, functionName = functionName });
        }

        public void SetFloat(string name, float value)
        {
            int id = StringToHash(name);
            Floats[id] = value;
            Velocities.Remove(id);
        }

        /// <summary>
        /// Moves the parameter toward <paramref name="value"/> over about <paramref name="dampTime"/> seconds, by one step of
        /// <paramref name="deltaTime"/> (a critically damped spring, so repeated calls glide in without overshoot).
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            int id = StringToHash(name);
            if (dampTime <= 0f)
            {
                Floats[id] = value;
                Velocities.Remove(id);
                return;
            }
            float current = GetFloat(id);
            float velocity;
            Velocities.TryGetValue(id, out velocity);
            float omega = 2f / dampTime;
            float x = omega * deltaTime;
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float offset = current - value;
            float pull = (velocity + omega * offset) * deltaTime;
            Velocities[id] = (velocity - omega * pull) * decay;
            Floats[id] = value + (offset + pull) * decay;
        }

        public void SetInteger(int id, int value)
        {
            Ints[id] = value;
        }

        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        public int GetInteger(int id)
        {
            int value;
            return Ints.TryGetValue(id, out value) ? value : 0;
        }

        private float GetFloat(int id)
        {
            float value;
            return Floats.TryGetValue(id, out value) ? value : 0f;
        }

        // ---- layers ----

        /// <summary>
        /// The layers the game has addressed: the base layer, plus every layer up to the highest index given to
        /// SetLayerWeight (there is no controller asset to list them).
        /// </summary>
        public int layerCount
        {
            get { return Layers.Count; }
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (layerIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(layerIndex));
            while (Layers.Count <= layerIndex)
                Layers.Add(0f);
            Layers[layerIndex] = weight;
        }

        /// <summary>The weight last set for the layer; the base layer starts at 1, the others at 0.</summary>
        public float GetLayerWeight(int layerIndex)
        {
            return layerIndex >= 0 && layerIndex < Layers.Count ? Layers[layerIndex] : 0f;
        }

        // ---- states ----

        /// <summary>
        /// The engine evaluates the controller's state machine here; with no controller asset there are no states or
        /// transitions to advance, and the parameters set are already what the animator holds.
        /// </summary>
        public void Update(float deltaTime)
        {
        }

        internal override string ScreenText
        {
            get
            {
                var parts = new List<string>();
                if (_bools != null)
                    parts.AddRange(_bools.Where(p => p.Value).Select(p => NameOf(p.Key)));
                if (_ints != null)
                    parts.AddRange(_ints.Where(p => p.Value != 0).Select(p => NameOf(p.Key) + "=" + p.Value));
                return parts.Count == 0 ? null : "anim: " + string.Join(" ", parts);
            }
        }

        private static string NameOf(int id)
        {
            string name;
            return _names.TryGetValue(id, out name) ? name : "#" + id;
        }

        // Created on first use: a copy made by Instantiate starts, as in the engine, with fresh parameters.
        private Dictionary<int, bool> Bools
        {
            get { return _bools ?? (_bools = new Dictionary<int, bool>()); }
        }

        private Dictionary<int, float> Floats
        {
            get { return _floats ?? (_floats = new Dictionary<int, float>()); }
        }

        private Dictionary<int, float> Velocities
        {
            get { return _floatVelocities ?? (_floatVelocities = new Dictionary<int, float>()); }
        }

        private Dictionary<int, int> Ints
        {
            get { return _ints ?? (_ints = new Dictionary<int, int>()); }
        }

        private List<float> Layers
        {
            get { return _layerWeights ?? (_layerWeights = new List<float> { 1f }); }
        }
    }
}
