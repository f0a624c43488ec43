// Stand-in for Unity's Animator, ParticleSystem, AudioSource/AudioClip and AnimationCurve (not the engine): state only, one printed line per trigger or play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { Debug.Log("[Animator] " + this.name + " " + name); }
        /// <summary>
        /// SetBool and SetFloat do nothing here, whereas Unity stores the value in the named
        /// animator parameter.
        /// </summary>
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
    }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            float m_Constant;
            public MinMaxCurve(float constant) { m_Constant = constant; }
            public float constant { get { return m_Constant; } set { m_Constant = value; } }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        // Modules are views that write through to their system, as in Unity.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 scale { get { return ps.shapeScale; } set { ps.shapeScale = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
        }

        MinMaxCurve startSpeed = 5f, rateOverTime = 10f;
        Vector3 shapeScale = Vector3.one;
        [NonSerialized] bool playing, paused;

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public bool isPaused { get { return paused; } }

        public void Play()
        {
            if (!playing) Debug.Log("[Particles] play " + name);
            playing = true;
            paused = false;
        }
        public void Pause() { playing = false; paused = true; }
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f, pitch = 1f, panStereo;
        [NonSerialized] float startTime = -1f;

        // A clip plays in real time until its end unless it loops.
        public bool isPlaying
        {
            // Pitch is not taken into account, so a clip counts as playing for exactly its length
            // in unscaled time. In Unity, pitch speeds up or slows down playback.
            get { return startTime >= 0 && clip != null && Time.unscaledTime - startTime < clip.length; }
        }

        public void Play()
        {
            if (clip == null) return;
            startTime = Time.unscaledTime;
            if (!mute) Debug.Log("[Audio] play " + clip.name + " on " + name);
        }
    }

    [Serializable]
    public class AnimationCurve { }
}
