// Stand-in for Unity's legacy animation (Animation, AnimationState, AnimationClip) and the animation
// data types (AnimationEvent, AnimationCurve, Keyframe, WrapMode). A played state runs for its clip's
// length in game time. A clip holds its events, which a playing Animator sends, and its curves of a child's
// local position, which a playing Animation or Animator and SampleAnimation set; no other pose is changed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        // The host's part, as the clip asset holds them: the events its time sends while an Animator plays it.
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];

        // The host's part, as the clip asset holds them: curves of an axis of a child's local position.
        readonly List<(string path, int axis, AnimationCurve curve)> m_Curves = new List<(string, int, AnimationCurve)>();

        // Keeps a curve of Transform's "localPosition.x", ".y" or ".z" for the child at the path ("" is the object).
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            int axis = Array.IndexOf(new[] { "localPosition.x", "localPosition.y", "localPosition.z" }, propertyName);
            if (type == typeof(Transform) && axis >= 0) m_Curves.Add((relativePath ?? "", axis, curve));
        }

        // Sets each curve's value at the time on the child at its path under the object.
        public void SampleAnimation(GameObject go, float time)
        {
            foreach (var (path, axis, curve) in m_Curves)
            {
                Transform target = go.transform;
                foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                    target = target?.m_Children.Find(child => child.name == name);
                if (target == null) continue;
                Vector3 position = target.localPosition;
                position[axis] = curve.Evaluate(time);
                target.localPosition = position;
            }
        }
    }

    public class AnimationState
    {
        internal float m_StartTime, m_StartOffset;
        internal bool m_Playing;

        public AnimationClip clip { get; internal set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }

        internal bool Loops { get { var w = wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever; } }

        public float time
        {
            get { return m_Playing ? m_StartOffset + (Time.time - m_StartTime) * speed : m_StartOffset; }
            set { m_StartOffset = value; m_StartTime = Time.time; }
        }

        internal bool Running
        {
            get
            {
                if (m_Playing && !Loops && (speed >= 0f ? time >= length : time <= 0f)) m_Playing = false;
                return m_Playing;
            }
        }
    }

    // Its clips, each under its name (the default clip and those added), and a state for each name asked for.
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        List<AnimationClip> m_Clips = new List<AnimationClip>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        // Holds the clip under newName (a copy so named when the clip's own name differs).
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip.name != newName) { clip = Instantiate(clip); clip.name = newName; }
            m_Clips.Add(clip);
            m_States.Remove(newName);
        }

        public AnimationState this[string name]
        {
            get
            {
                if (!m_States.TryGetValue(name, out var s))
                {
                    var c = clip != null && clip.name == name ? clip : m_Clips.FindLast(held => held.name == name);
                    m_States[name] = s = new AnimationState { clip = c, wrapMode = wrapMode };
                }
                return s;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                foreach (var s in m_States.Values) if (s.Running) return true;
                return false;
            }
        }

        public IEnumerator GetEnumerator()
        {
            if (clip != null) _ = this[clip.name];
            foreach (var held in m_Clips) _ = this[held.name];
            return new List<AnimationState>(m_States.Values).GetEnumerator();
        }

        public bool Play() { return clip != null && Play(clip.name); }

        // Plays the named state from its start (its end when running backwards), stopping the others.
        public bool Play(string animation)
        {
            if (string.IsNullOrEmpty(animation)) return false;
            var state = this[animation];
            foreach (var s in m_States.Values) s.m_Playing = false;
            state.time = state.speed >= 0f ? 0f : state.length;
            state.m_Playing = true;
            return true;
        }

        // The animation step: each playing state's curves at its time, and its last frame once it ends.
        internal void Sample()
        {
            foreach (var s in m_States.Values)
            {
                if (!s.m_Playing || s.clip == null) continue;
                s.clip.SampleAnimation(gameObject, s.Running ? s.time : s.speed >= 0f ? s.length : 0f);
            }
        }

        public void Stop(string name)
        {
            if (m_States.TryGetValue(name, out var s)) { s.m_Playing = false; s.time = 0f; }
        }
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public AnimatorClipInfo animatorClipInfo { get; internal set; } // set by the Animator that sends it
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
            Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
        }

        // Smooth curve through the keys (flat tangents at each key), held flat before the first and after the last.
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            var last = m_Keys[m_Keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float s = (time - k0.time) / dt;
            return k0.value + (k1.value - k0.value) * s * s * (3f - 2f * s);
        }
    }
}
