// Stand-in for EZ Camera Shake's CameraShakeInstance: one running shake, which fades in, holds
// (a sustained shake) or goes straight on to fade out, and ends when the fade-out is done.
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShakeInstance
    {
        public float Magnitude;
        public float Roughness;

        private readonly float fadeInDuration;
        private float fadeOutDuration;
        private readonly bool sustain;
        private float fade;
        private bool fadingOut;
        private float tick;
        private readonly float seed;

        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime, bool sustain)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            fadeInDuration = fadeInTime;
            fadeOutDuration = fadeOutTime;
            this.sustain = sustain;
            seed = Random.Range(0f, 100f);
            fade = fadeInTime > 0 ? 0 : 1;
        }

        /// <summary>True once the fade-out has ended.</summary>
        public bool IsDone => fadingOut && fade <= 0;

        /// <summary>Ends a sustained shake by fading it out over the given time.</summary>
        public void StartFadeOut(float fadeOutTime)
        {
            fadeOutDuration = fadeOutTime;
            fadingOut = true;
        }

        /// <summary>Moves the shake on by deltaTime and returns its offset, before position influence.</summary>
        public Vector3 UpdateShake(float deltaTime)
        {
            if (fadingOut)
                fade = fadeOutDuration > 0 ? Mathf.Max(0, fade - deltaTime / fadeOutDuration) : 0;
            else if (fade < 1)
                fade = Mathf.Min(1, fade + deltaTime / fadeInDuration);
            else if (!sustain)
                fadingOut = true;

            tick += deltaTime * Roughness;
            Vector3 noise = new Vector3(
                Mathf.Sin(seed + tick * 1.7f),
                Mathf.Sin(seed * 2 + tick * 2.3f),
                Mathf.Sin(seed * 3 + tick * 1.3f));
            return noise * Magnitude * fade;
        }
    }
}
