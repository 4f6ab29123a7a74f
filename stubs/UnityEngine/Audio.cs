// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener, AudioLowPassFilter): sources keep
// their settings and know whether their clip is still playing; no sound is made.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; }
        public int frequency { get; } = 44100;
        public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float spatialBlend { get; set; }
        public bool spatialize { get; set; }
        public float maxDistance { get; set; } = 500f;
        public bool ignoreListenerPause { get; set; }

        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_StartAt;   // unscaled time at which the clip position was m_Offset
        [NonSerialized] float m_Offset;    // clip position in seconds at m_StartAt

        float Elapsed { get { return m_Offset + (Time.unscaledTime - m_StartAt) * Math.Abs(pitch); } }

        // Playing from Play until the clip's length has passed (looping plays on); a disabled source is silent.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || clip == null || !isActiveAndEnabled) return false;
                if (!loop && Elapsed >= clip.length) { m_Playing = false; m_Offset = 0f; }
                return m_Playing;
            }
        }

        public float time
        {
            get
            {
                if (!isPlaying) return m_Offset;
                return loop && clip.length > 0f ? Elapsed % clip.length : Elapsed;
            }
            set { m_Offset = Math.Max(0f, value); m_StartAt = Time.unscaledTime; }
        }

        public void Play()
        {
            if (clip == null) return;
            if (isPlaying) m_Offset = 0f; // a playing source restarts; a stopped one starts where time was set
            m_StartAt = Time.unscaledTime;
            m_Playing = true;
        }

        public void Stop() { m_Playing = false; m_Offset = 0f; }
    }

    public class AudioListener : Behaviour { }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }
}
