// Stand-in for the Unity engine (not Unity's code): particle systems, legacy animation and audio, keeping playing state only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Emitting shows a particle count above zero; after Stop the count falls to 0 within half a second.
    public class ParticleSystem : Component
    {
        const double Life = 0.5;
        public bool playOnAwake = true;
        // A system that doesn't loop stops emitting once it has played for duration seconds.
        public bool loop = true;
        public float duration = 5f;
        [NonSerialized] bool _emitting;
        [NonSerialized] double _playedAt, _stoppedAt = double.NegativeInfinity;

        void OnEnable() { if (playOnAwake) Emit(); }
        void OnDisable() { _emitting = false; _stoppedAt = double.NegativeInfinity; }

        void Emit() { _emitting = true; _playedAt = Time._time; }
        void Expire() { if (_emitting && !loop && Time._time - _playedAt >= duration) { _emitting = false; _stoppedAt = _playedAt + duration; } }

        public void Play(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren)) { p.Expire(); if (!p._emitting) p.Emit(); }
        }
        public void Stop(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren))
            {
                p.Expire();
                if (p._emitting) { p._emitting = false; p._stoppedAt = Time._time; }
            }
        }
        public bool isPlaying => particleCount > 0;
        /// <summary>
        /// Gives a fixed 10 while emitting, or for half a second after stopping, and 0 otherwise.
        /// Unity's particleCount is the real number of live particles.
        /// </summary>
        public int particleCount { get { Expire(); return !_go.activeInHierarchy ? 0 : _emitting || Time._time - _stoppedAt < Life ? 10 : 0; } }
        ParticleSystem[] Systems(bool children) => children ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    // A clip "plays" for one second, then the next queued clip starts or playing stops.
    public class Animation : Behaviour
    {
        [NonSerialized] string _clip;
        [NonSerialized] double _start;
        [NonSerialized] readonly Queue<string> _queue = new Queue<string>();

        /// <summary>
        /// Always returns true, even for a name with no clip. Unity's Animation.Play returns false
        /// when no clip of that name exists.
        /// </summary>
        public bool Play(string animation) { _queue.Clear(); _clip = animation; _start = Time._time; return true; }
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFadeQueued(string animation, float fadeLength)
        {
            Advance();
            if (_clip == null) { _clip = animation; _start = Time._time; }
            else _queue.Enqueue(animation);
        }

        void Advance()
        {
            while (_clip != null && Time._time - _start >= 1.0)
            {
                _start += 1.0;
                _clip = _queue.Count > 0 ? _queue.Dequeue() : null;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        [NonSerialized] bool _on;
        [NonSerialized] double _start, _oneShotEnd;

        public void Play() { _on = true; _start = Time._unscaled; }
        public void Stop() { _on = false; _oneShotEnd = 0; }
        /// <summary>
        /// volumeScale is ignored, and only the end time is kept. In Unity it scales the one-shot's
        /// loudness.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) _oneShotEnd = Math.Max(_oneShotEnd, Time._unscaled + clip.length); }
        public bool isPlaying => isActiveAndEnabled && (Time._unscaled < _oneShotEnd || _on && clip != null && (loop || Time._unscaled < _start + clip.length));
    }

    public class AudioLowPassFilter : Behaviour { }
}
