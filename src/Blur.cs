/*
 * Applies a multi-pass blur as a post-processing effect after the stack. Blur holds the inspector
 * settings, and the attribute ties it to BlurRenderer. Init looks up the shader and its
 * "_Parameter" id once, and Render reads the settings every frame. With zero iterations the source
 * is copied unchanged. Otherwise the image is downsampled with pass 0, blurred with passes 1 and 2
 * in each iteration through pooled temporary textures, and copied to the destination.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(BlurRenderer), PostProcessEvent.AfterStack, "Custom/Blur", true)]
public sealed class Blur : PostProcessEffectSettings
{
    /// <summary>
    /// Power-of-two shift: 0 keeps full resolution, 1 halves each side and 2 quarters it.
    /// </summary>
    [Range(0f, 2f)] public IntParameter downsample = new IntParameter { value = 1 };
    [Range(0f, 10f)] public FloatParameter blurSize = new FloatParameter { value = 3f };
    /// <summary>
    /// Each iteration adds two full-screen passes at the reduced size.
    /// </summary>
    [Range(0f, 4f)] public IntParameter blurIterations = new IntParameter { value = 2 };
}

public sealed class BlurRenderer : PostProcessEffectRenderer<Blur>
{
    Shader shader;
    int parameterID;

    public override void Init()
    {
        base.Init();
        shader = Shader.Find("Hidden/Blur");
        parameterID = Shader.PropertyToID("_Parameter");
    }

    public override void Render(PostProcessRenderContext context)
    {
        int blurIterations = settings.blurIterations;
        if (blurIterations == 0)
        {
            context.command.Blit(context.source, context.destination);
        }
        else
        {
            var cmd = context.command;
            var sheet = context.propertySheets.Get(shader);

            // Scales the spread to the smaller texture so it covers the same screen area:
            // downsample 1 gives a factor of 1/2, so a blurSize of 3 becomes 1.5.
            var downsampleFactor = 1f / ((1f * (1 << settings.downsample)));
            var blurSize = settings.blurSize.value;
            sheet.properties.SetFloat(parameterID, blurSize * downsampleFactor);

            // Shifts by the same exponent as the factor, so 1920x1080 at downsample 1 gives
            // 960x540.
            var width = context.width >> settings.downsample;
            var height = context.height >> settings.downsample;
            var rt0 = RenderTexture.GetTemporary(width, height, 0, context.sourceFormat);
            rt0.filterMode = FilterMode.Bilinear;
            // Pass 0 copies the source into the reduced texture with the base spread.
            RuntimeUtilities.BlitFullscreenTriangle(cmd, context.source, rt0, sheet, 0);


            for (int i = 0; i < blurIterations; i++)
            {
                // The spread grows by one in each iteration: with a base of 1.5 and two
                // iterations, the passes use 1.5 and then 2.5.
                var blurSizeRadius = i * 1f;
                sheet.properties.SetFloat(parameterID, (blurSize * downsampleFactor) + blurSizeRadius);

                var rt1 = RenderTexture.GetTemporary(width, height, 0, context.sourceFormat);
                rt1.filterMode = FilterMode.Bilinear;
                RuntimeUtilities.BlitFullscreenTriangle(cmd, rt0, rt1, sheet, 1);
                // The texture just read goes back to the pool and rt0 takes the new result, so
                // after each pair of passes rt0 holds the newest image.
                RenderTexture.ReleaseTemporary(rt0);
                rt0 = rt1;

                rt1 = RenderTexture.GetTemporary(width, height, 0, context.sourceFormat);
                rt1.filterMode = FilterMode.Bilinear;
                RuntimeUtilities.BlitFullscreenTriangle(cmd, rt0, rt1, sheet, 2);
                RenderTexture.ReleaseTemporary(rt0);
                rt0 = rt1;
            }

            context.command.Blit(rt0, context.destination);
            RenderTexture.ReleaseTemporary(rt0);
        }
    }
}
