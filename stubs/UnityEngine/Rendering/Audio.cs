// Stand-in for UnityEngine.AudioSource and UnityEngine.AudioClip (engine not rebuilt): what plays, kept as data
// (clip, play state, mute, volume, loop); no sound is made.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        // Clips come from assets (Resources gives a blank one, 0 s long, for a missing path).
        internal AudioClip()
        {
            name = "";
        }

        /// <summary>Playing time in seconds.</summary>
        public float length
        {
            get { return m_Length; }
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [NonSerialized] private bool _playing;
        [NonSerialized] private float _startedAt;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                // A new clip stops the one playing.
                if (!ReferenceEquals(m_Clip, value))
                    _playing = false;
                m_Clip = value;
            }
        }

        /// <summary>0 to 1.</summary>
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        /// <summary>A muted source keeps playing, silently.</summary>
        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        /// <summary>True from Play until Stop, or until the clip has played through once when it does not loop (real time).</summary>
        public bool isPlaying
        {
            get
            {
                if (!_playing || !m_Clip)
                    return false;
                if (m_Loop)
                    return true;
                return Time.unscaledTime - _startedAt < m_Clip.length;
            }
        }

        /// <summary>Starts the clip from its beginning; a source that is switched off, or has no clip, plays nothing.</summary>
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (!m_Clip)
                return;
            _playing = true;
            _startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            _playing = false;
        }

        // A source whose object or component is switched off stops.
        internal override void OnEngineDisable()
        {
            _playing = false;
        }

        internal override string ScreenText
        {
            get
            {
                if (!isPlaying)
                    return null;
                return "playing " + ScreenFormat.AssetName(m_Clip) + (m_Mute ? " (muted)" : "");
            }
        }
    }
}
