// Stand-in for UnityEngine.Video: a player runs its clip in real time at its playback speed until the
// clip's length is reached, then stops; no frame is decoded or shown.
using System;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        [NonSerialized] bool m_Playing;
        [NonSerialized] double m_Offset;  // clip time at m_StartAt
        [NonSerialized] float m_StartAt;  // unscaled time of the last play or speed change
        float m_Speed = 1f;

        VideoClip m_Clip;
        public VideoClip clip { get { return m_Clip; } set { m_Clip = value; Stop(); } }
        public RenderTexture targetTexture { get; set; }
        public double length { get { return m_Clip != null ? m_Clip.length : 0.0; } }

        double Running { get { return m_Offset + (Time.unscaledTime - m_StartAt) * (double)m_Speed; } }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && Running >= length) { m_Playing = false; m_Offset = length; }
                return m_Playing && isActiveAndEnabled;
            }
        }

        public double time
        {
            get { return isPlaying ? Running : m_Offset; }
            set { m_Offset = Math.Max(0.0, value); m_StartAt = Time.unscaledTime; }
        }

        public float playbackSpeed
        {
            get { return m_Speed; }
            set { if (m_Playing) { m_Offset = Running; m_StartAt = Time.unscaledTime; } m_Speed = value; }
        }

        // Starts from the current time; a player at its end starts again from the beginning.
        public void Play()
        {
            if (isPlaying) return;
            if (m_Offset >= length) m_Offset = 0.0;
            m_StartAt = Time.unscaledTime;
            m_Playing = true;
        }

        public void Stop() { m_Playing = false; m_Offset = 0.0; }
    }
}
