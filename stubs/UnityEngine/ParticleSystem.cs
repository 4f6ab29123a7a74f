// Stand-in for UnityEngine.ParticleSystem and its module handles, plus Gradient: the system keeps its
// settings and knows, in game time, whether it is playing and whether particles are still alive.
// No particle is simulated, so no collision or trigger particles are reported.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Play, Stop and IsAlive work only on stored flags and Time.time, so IsAlive judges by the
    /// constant start lifetime rather than by live particles, as Unity does.
    /// </summary>
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemTriggerEventType { Inside = 0, Outside = 1, Enter = 2, Exit = 3 }

    public struct GradientColorKey
    {
        public Color color;
        /// <summary>
        /// The time argument is dropped, so a key keeps only its colour, unlike Unity's
        /// GradientColorKey, which also stores its time.
        /// </summary>
        public GradientColorKey(Color col, float time) { color = col; }
    }

    public class Gradient
    {
        GradientColorKey[] m_Colors = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };

        // Hands out and takes copies, as Unity's does.
        public GradientColorKey[] colorKeys { get { return (GradientColorKey[])m_Colors.Clone(); } set { m_Colors = (GradientColorKey[])value.Clone(); } }
    }

    public struct ParticleCollisionEvent { }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Holds only a constant; Unity's MinMaxCurve also has a mode, curves and two-constant
        /// ranges.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public Gradient gradient { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; }
            public MinMaxGradient(Gradient gradient) : this() { this.gradient = gradient; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
            internal MinMaxGradient Copy() { return new MinMaxGradient { color = color, gradient = gradient == null ? null : new Gradient { colorKeys = gradient.colorKeys } }; }
        }

        /// <summary>
        /// Carries no data, unlike Unity's Particle, which has position, velocity, lifetime and
        /// more.
        /// </summary>
        public struct Particle { }

        // Module handles: copies of the struct still write to the system, as in Unity.
        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem ps) { m_System = ps; }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem ps) { m_System = ps; }
            public bool enabled { get { return m_System.m_Emission; } set { m_System.m_Emission = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem m_System;
            internal ColorOverLifetimeModule(ParticleSystem ps) { m_System = ps; }
            // The gradient is handed out and taken as a copy, so editing it changes nothing until it is set back.
            public MinMaxGradient color { get { return m_System.m_ColorOverLifetime.Copy(); } set { m_System.m_ColorOverLifetime = value.Copy(); } }
        }

        bool m_Loop = true, m_Emission = true;
        float m_Duration = 5f;
        MinMaxCurve m_StartLifetime = 5f, m_StartSize = 1f;
        MinMaxGradient m_StartColor = Color.white;
        MinMaxGradient m_ColorOverLifetime = new Gradient();

        [NonSerialized] bool m_Playing, m_Alive;
        [NonSerialized] float m_PlayTime, m_StopTime;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

        // Playing until stopped, or until the duration has passed when not looping.
        public bool isPlaying
        {
            get
            {
                if (m_Playing && !m_Loop && Time.time - m_PlayTime >= m_Duration) { m_Playing = false; m_StopTime = m_PlayTime + m_Duration; }
                return m_Playing;
            }
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
                if (!ps.isPlaying) { ps.m_Playing = true; ps.m_Alive = true; ps.m_PlayTime = Time.time; }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.isPlaying) { ps.m_Playing = false; ps.m_StopTime = Time.time; }
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_Alive = false;
            }
        }

        // Alive while playing, then while the last emitted particles live out their lifetime.
        public bool IsAlive(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.isPlaying) return true;
                if (ps.m_Alive && ps.m_Emission && Time.time - ps.m_StopTime < ps.m_StartLifetime.constant) return true;
            }
            return false;
        }

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }

        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            particles.Clear();
            return 0;
        }
    }
}
