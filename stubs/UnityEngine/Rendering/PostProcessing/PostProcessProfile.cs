// Stand-in for the post-processing stack's data (UnityEngine.Rendering.PostProcessing): profiles hold
// effect settings whose parameters keep their values; volumes and layers keep theirs. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// PostProcessEvent keeps only AfterStack, and the parameters keep only a value with no
    /// override flag, unlike the stack's own types.
    /// </summary>
    public enum PostProcessEvent { AfterStack = 2 }

    [Serializable]
    public class ParameterOverride<T>
    {
        public T value;
        public static implicit operator T(ParameterOverride<T> prop) { return prop.value; }
    }

    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
    [Serializable] public sealed class IntParameter : ParameterOverride<int> { }
    [Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
    [Serializable] public sealed class Vector2Parameter : ParameterOverride<Vector2> { }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = true };
    }

    [Serializable]
    public sealed class DepthOfField : PostProcessEffectSettings
    {
        public FloatParameter focusDistance = new FloatParameter { value = 10f };
    }

    [Serializable]
    public sealed class Vignette : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };
        public Vector2Parameter center = new Vector2Parameter { value = new Vector2(0.5f, 0.5f) };
    }

    [Serializable]
    public sealed class AmbientOcclusion : PostProcessEffectSettings { }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            // This matches any setting assignable to T, whereas the stack's version looks for the
            // exact type.
            foreach (var s in settings)
                if (s is T t) { outSetting = t; return true; }
            outSetting = null;
            return false;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        public float priority;

        [NonSerialized] PostProcessProfile m_Profile;

        // Reading the profile gives this volume its own copy of the shared one, as in Unity.
        public PostProcessProfile profile
        {
            get
            {
                if (m_Profile == null)
                {
                    m_Profile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    if (sharedProfile != null)
                        foreach (var s in sharedProfile.settings) m_Profile.settings.Add(s != null ? Instantiate(s) : null);
                }
                return m_Profile;
            }
            set { m_Profile = value; }
        }
    }

    public sealed class PostProcessLayer : MonoBehaviour { }
}
