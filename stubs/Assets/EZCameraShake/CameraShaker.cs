// Stand-in for EZ Camera Shake's CameraShaker, with the game's additions (custom and stun shakes,
// pause and mouse-look flags). It sits on the camera's parent and, while shakes run, offsets that
// object's local position from CurrentCameraLocalPosition; when the last shake ends the position
// is set back.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance { get; private set; }

        [Tooltip("How far a shake of magnitude 1 moves the camera on each axis")]
        [SerializeField] private Vector3 positionInfluence = new Vector3(0.15f, 0.15f, 0.15f);

        [Header("Custom shake (held until StopCustomShake)")]
        [SerializeField] private float customMagnitude = 0.15f;
        [SerializeField] private float customRoughness = 6f;
        [SerializeField] private float customFadeIn = 0.5f;
        [SerializeField] private float customFadeOut = 0.5f;

        [Header("Stun shake")]
        [SerializeField] private float stunMagnitude = 5f;
        [SerializeField] private float stunRoughness = 10f;
        [SerializeField] private float stunFadeIn = 0.25f;
        [SerializeField] private float stunFadeOut = 0.75f;

        /// <summary>The shakes running now; a finished shake leaves the list.</summary>
        public List<CameraShakeInstance> ShakeInstances = new List<CameraShakeInstance>();

        /// <summary>Local position the shake offsets from; mouse look writes it when it moves the camera.</summary>
        public Vector3 CurrentCameraLocalPosition;

        /// <summary>While true, running shakes are frozen.</summary>
        public bool IsGamePaused;

        /// <summary>While mouse look or its return to centre moves the camera, the shaker leaves the position to it.</summary>
        public bool IsCameraInMouseLookAround;
        public bool IfCameraReturnToCenterIgnoreMouseClick;

        private CameraShakeInstance customShake;

        private void Awake()
        {
            if (Instance == null)
                Instance = this;
            CurrentCameraLocalPosition = transform.localPosition;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        private void Update()
        {
            if (IsGamePaused || ShakeInstances.Count == 0)
                return;

            Vector3 offset = Vector3.zero;
            for (int i = ShakeInstances.Count - 1; i >= 0; i--)
            {
                offset += ShakeInstances[i].UpdateShake(Time.deltaTime);
                if (ShakeInstances[i].IsDone)
                    ShakeInstances.RemoveAt(i);
            }

            if (IsCameraInMouseLookAround || IfCameraReturnToCenterIgnoreMouseClick)
                return;

            transform.localPosition = ShakeInstances.Count > 0
                ? CurrentCameraLocalPosition + Vector3.Scale(offset, positionInfluence)
                : CurrentCameraLocalPosition;
        }

        /// <summary>A shake that fades in, then straight out.</summary>
        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            CameraShakeInstance shake = new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime, false);
            ShakeInstances.Add(shake);
            return shake;
        }

        public void StartCustomShake()
        {
            StartCustomShake(customMagnitude, customRoughness, customFadeIn);
        }

        /// <summary>A shake held until StopCustomShake; a custom shake already running is stopped first.</summary>
        public void StartCustomShake(float magnitude, float roughness, float fadeInTime)
        {
            StopCustomShake();
            customShake = new CameraShakeInstance(magnitude, roughness, fadeInTime, customFadeOut, true);
            ShakeInstances.Add(customShake);
        }

        public void StopCustomShake()
        {
            if (customShake == null)
                return;
            customShake.StartFadeOut(customFadeOut);
            customShake = null;
        }

        public void StartStunShake()
        {
            StartStunShake(stunMagnitude, stunRoughness, stunFadeIn, stunFadeOut);
        }

        public void StartStunShake(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime);
        }
    }
}
