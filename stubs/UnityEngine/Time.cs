// Stand-in for UnityEngine.Time: simulated time that PlayerLoop advances by a fixed frame delta.
using System;

namespace UnityEngine
{
    public static class Time
    {
        static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_FixedTime, s_FixedDeltaTime = 0.02f;
        static float s_TimeScale = 1f;
        static int s_FrameCount;
        static bool s_InFixedStep;
        const float k_FrameDelta = 1f / 60f;

        public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// This advances only with the simulated frames, by exactly 1/60 s each, and stays the same
        /// within a frame. Unity's value is wall-clock time that moves on between calls.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float fixedTime { get { return s_FixedTime; } }
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = Math.Max(0.0001f, value); } }
        public static float fixedUnscaledDeltaTime { get { return s_TimeScale > 0f ? s_FixedDeltaTime / s_TimeScale : s_FixedDeltaTime; } }
        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                if (value < 0f || value > 100f) throw new ArgumentException("Time.timeScale is out of range. Needs to be between 0 and 100.");
                s_TimeScale = value;
            }
        }

        internal static void BeginFrame()
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = k_FrameDelta;
            s_UnscaledTime += k_FrameDelta;
            s_DeltaTime = k_FrameDelta * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        // Fixed steps catch up with the scaled frame time, as many as fit.
        internal static bool NextFixedStep()
        {
            if (s_FixedTime + s_FixedDeltaTime > s_Time + 1e-5f) return false;
            s_FixedTime += s_FixedDeltaTime;
            s_InFixedStep = true;
            return true;
        }
        internal static void EndFixedSteps() { s_InFixedStep = false; }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_FixedTime = 0f;
            s_FixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
            s_InFixedStep = false;
        }
    }
}
