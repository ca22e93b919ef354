/*
 * Plays each clip on a new AudioSource added to this object and records it in sources with its
 * layer, so that the mute switches can reach every live sound. A source is destroyed when a
 * one-shot sound ends, or when the stop action of a loop is called. Both switches are read from
 * PlayerPrefs in Awake. Each toggle saves the new state, re-mutes all live sources and then raises
 * its event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.NewSystem
{
    /// <summary>
    /// Plays the game's sounds, each on its own AudioSource of this object. The music switch mutes
    /// the Music layer, the effects switch the Fx and Player layers; both are kept in PlayerPrefs.
    /// </summary>
    public class SoundService : Singleton<SoundService>
    {
        private const string MusicStateKey = "MusicState";
        private const string FxStateKey = "FxState";

        public static SoundService Instance
        {
            get { return instance; }
        }

        public event Action<bool> OnSwitchMusicState;
        public event Action<bool> OnSwitchFXsState;

        public bool MusicState { get; private set; }
        public bool FxState { get; private set; }

        private readonly Dictionary<AudioSource, AudioLayer> sources = new Dictionary<AudioSource, AudioLayer>();

        private void Awake()
        {
            // A missing key defaults to 1, so both switches start on; any stored value other than
            // 1 reads as off.
            MusicState = PlayerPrefs.GetInt(MusicStateKey, 1) == 1;
            FxState = PlayerPrefs.GetInt(FxStateKey, 1) == 1;
        }

        /// <summary>
        /// Plays the clip once after delay seconds of real time.
        /// </summary>
        public void PlaySound(AudioClip clip, float delay, float volume, AudioLayer layer)
        {
            StartCoroutine(Play(AddSource(clip, volume, layer, false), delay));
        }

        /// <summary>
        /// Plays the clip over and over from delay seconds on, until the returned Action is called.
        /// </summary>
        public Action PlayLoop(AudioClip clip, float delay, float volume, AudioLayer layer)
        {
            var source = AddSource(clip, volume, layer, true);
            // The loop's source keeps isPlaying true, so this coroutine never reaches RemoveSource
            // by itself; only the returned action ends it.
            var routine = StartCoroutine(Play(source, delay));
            return () =>
            {
                // Stopping the routine during the delay means the clip never starts, and the
                // source is still removed.
                StopCoroutine(routine);
                RemoveSource(source);
            };
        }

        public void SwitchMusicEnabledState()
        {
            MusicState = !MusicState;
            PlayerPrefs.SetInt(MusicStateKey, MusicState ? 1 : 0);
            // Muting happens before the event fires, so listeners already see the sources in their
            // new state.
            UpdateMute();
            OnSwitchMusicState.SafeInvoke(MusicState);
        }

        public void SwitchFxEnabledState()
        {
            FxState = !FxState;
            PlayerPrefs.SetInt(FxStateKey, FxState ? 1 : 0);
            UpdateMute();
            OnSwitchFXsState.SafeInvoke(FxState);
        }

        private AudioSource AddSource(AudioClip clip, float volume, AudioLayer layer, bool loop)
        {
            var source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.loop = loop;
            // A sound started while its layer is off plays silently, and it becomes audible if the
            // switch is turned on mid-play.
            source.mute = !IsOn(layer);
            sources.Add(source, layer);
            return source;
        }

        private void RemoveSource(AudioSource source)
        {
            // Remove returns false for a source that is already gone, so a second call to the stop
            // action does not destroy it twice.
            if (sources.Remove(source))
                Destroy(source);
        }

        private IEnumerator Play(AudioSource source, float delay)
        {
            if (delay > 0)
                yield return new WaitForSecondsRealtime(delay);
            source.Play();
            while (source.isPlaying)
                yield return null;
            RemoveSource(source);
        }

        private bool IsOn(AudioLayer layer)
        {
            // Every layer other than Music follows FxState.
            return layer == AudioLayer.Music ? MusicState : FxState;
        }

        private void UpdateMute()
        {
            foreach (var pair in sources)
                pair.Key.mute = !IsOn(pair.Value);
        }
    }
}
