/*
 * Base component for a camera that builds a material from its assigned shader on first access and
 * destroys that material when the component is disabled. It also declares a serializable
 * post-processing parameter that holds a fog mode.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[RequireComponent(typeof(Camera))]
public class ScreenPostEffectBase : MonoBehaviour
{
    public Shader shader;

    private Material _material;

    public Material _Material
    {
        get
        {
            // Creation is retried on each access while it yields null, which happens when the
            // shader is unassigned or unsupported. Unity's == also reports a destroyed material as
            // null, so the material is rebuilt after OnDisable.
            if (_material == null)
            {
                _material = GenerateMaterial(shader);
            }

            return _material;
        }
    }

    protected Material GenerateMaterial(Shader shader)
    {
        if (shader == null)
        {
            return null;
        }

        if (!shader.isSupported)
        {
            return null;
        }

        var newMaterial = new Material(shader);
        // DontSave keeps the runtime material out of saved scenes, so it has to be destroyed by
        // hand here.
        newMaterial.hideFlags = HideFlags.DontSave;

        if (newMaterial)
        {
            return newMaterial;
        }

        return null;
    }

    private void OnDisable()
    {
        if (_material != null)
        {
            DestroyImmediate(_material);
        }
    }
}

[Serializable]
public sealed class FogModeParameter : ParameterOverride<FogMode>
{
}
