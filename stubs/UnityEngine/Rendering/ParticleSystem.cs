// Stand-in for UnityEngine.ParticleSystem (engine not rebuilt): the play state of an effect; no particles are simulated.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [NonSerialized] private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        /// <summary>Starts this effect and, by default, the effects on its active children; an inactive effect does not start.</summary>
        public void Play(bool withChildren = true)
        {
            foreach (var system in Targets(withChildren))
                if (system.gameObject.activeInHierarchy)
                    system._playing = true;
        }

        /// <summary>Stops this effect and, by default, the effects on its children.</summary>
        public void Stop(bool withChildren = true)
        {
            foreach (var system in Targets(withChildren))
                system._playing = false;
        }

        private ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        // An effect whose object is switched off stops.
        internal override void OnEngineDisable()
        {
            _playing = false;
        }

        internal override string ScreenText
        {
            get { return _playing ? "particles playing" : null; }
        }
    }
}
