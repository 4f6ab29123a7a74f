// Stand-in for Unity's Animator and its data types: the animator keeps its parameters and the state
// that was played (with its clip from the controller, timed in game time); no state machine runs. A clip
// plays while the bool of its name is on (the host's controllers map each state to it), sending its events
// and setting the local positions its curves move.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        // The host's part: the parameters the controller asset defines (Animator.parameters lists them).
        public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return Animator.StringToHash(name) == fullPathHash; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; set; }
    }

    public class Animator : Behaviour
    {
        // Parameters by name, in the order they were first set; each keeps its type and value.
        readonly List<AnimatorControllerParameter> m_Params = new List<AnimatorControllerParameter>();
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        // The clips playing by their bool: when each was last stepped and the clip time its events were sent up to.
        readonly Dictionary<string, (float stepped, float sent)> m_Playing = new Dictionary<string, (float, float)>();

        [NonSerialized] int m_StateHash;
        [NonSerialized] float m_StateStartTime, m_StateStartNormalized;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public static int StringToHash(string name) { var b = Encoding.UTF8.GetBytes(name ?? ""); return (int)Crc32.Compute(b, 0, b.Length); }

        // The controller's parameters, then those only set from scripts.
        public AnimatorControllerParameter[] parameters
        {
            get { return (runtimeAnimatorController != null ? runtimeAnimatorController.parameters : new AnimatorControllerParameter[0]).Concat(m_Params).ToArray(); }
        }

        void Set(string name, AnimatorControllerParameterType type, float value)
        {
            if (!m_Values.ContainsKey(name) && (runtimeAnimatorController == null || !runtimeAnimatorController.parameters.Any(p => p.name == name)))
                m_Params.Add(new AnimatorControllerParameter { name = name, type = type });
            m_Values[name] = value;
        }
        float Get(string name) { return m_Values.TryGetValue(name, out float v) ? v : 0f; }

        public void SetBool(string name, bool value)
        {
            if (value && !GetBool(name)) m_Playing[name] = (Time.time, -1f);
            Set(name, AnimatorControllerParameterType.Bool, value ? 1f : 0f);
        }
        public bool GetBool(string name) { return Get(name) != 0f; }
        public void SetInteger(string name, int value) { Set(name, AnimatorControllerParameterType.Int, value); }
        // A trigger stays set: no state machine runs to consume it.
        public void SetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, 1f); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }

        // Hash 0 replays the current state; no time given starts the state from the beginning.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateNameHash != 0) m_StateHash = stateNameHash;
            m_StateStartNormalized = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
            m_StateStartTime = Time.time;
        }

        AnimationClip CurrentClip
        {
            get
            {
                if (runtimeAnimatorController == null || m_StateHash == 0) return null;
                foreach (var c in runtimeAnimatorController.animationClips)
                    if (c != null && StringToHash(c.name) == m_StateHash) return c;
                return null;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var clip = CurrentClip;
            float length = clip != null ? clip.length : 0f;
            float t = m_StateStartNormalized;
            if (length > 0f) t += (Time.time - m_StateStartTime) * speed / length;
            return new AnimatorStateInfo { fullPathHash = m_StateHash, normalizedTime = t };
        }

        // The animation step of a frame (Lifecycle.RunFrame, after Update): the legacy Animations' curves; each clip of an enabled animator whose
        // bool is on sends, to the scripts beside the animator, the events its time passed since the last step,
        // once a pass (a looping clip passes again each length), and sets its curves at its time.
        internal static void Step()
        {
            // A legacy Animation sets the curves of the clips it plays, at their time, its last frame when one ends.
            // (Both passes take the objects there as they start: those made during a pass are added after them.)
            var animations = Lifecycle.OfType(typeof(Animation));
            for (int i = 0, count = animations.Count; i < count; i++)
                if (((Animation)animations[i]).isActiveAndEnabled) ((Animation)animations[i]).Sample();
            var animators = Lifecycle.OfType(typeof(Animator));
            for (int i = 0, count = animators.Count; i < count; i++)
            {
                var animator = (Animator)animators[i];
                if (!animator.isActiveAndEnabled || animator.runtimeAnimatorController == null) continue;
                foreach (var clip in animator.runtimeAnimatorController.animationClips)
                {
                    if (clip == null || !animator.GetBool(clip.name) || !animator.m_Playing.TryGetValue(clip.name, out var playing)) continue;
                    float now = Math.Max(playing.sent, 0f) + (Time.time - playing.stepped) * animator.speed;
                    animator.m_Playing[clip.name] = (Time.time, now);
                    float pass = clip.wrapMode == WrapMode.Loop && clip.length > 0f ? clip.length : float.PositiveInfinity;
                    foreach (var e in clip.events)
                        for (float t = e.time; t <= now; t += pass)
                            if (t > playing.sent)
                            {
                                e.animatorClipInfo = new AnimatorClipInfo { clip = clip };
                                Lifecycle.SendMessage(animator.gameObject, e.functionName, e);
                            }
                    clip.SampleAnimation(animator.gameObject, float.IsInfinity(pass) ? now : now % pass);
                }
            }
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clip = CurrentClip;
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
        }
    }
}
