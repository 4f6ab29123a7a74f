// Stand-in for UnityEngine.Screen: the window size and resolutions, kept as values (no display).
using System;

namespace UnityEngine
{
    public static class Screen
    {
        static int s_Width = 1920, s_Height = 1080;
        static readonly RefreshRate s_60Hz = new RefreshRate { numerator = 60, denominator = 1 };
        static readonly Resolution[] s_Resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRateRatio = s_60Hz },
            new Resolution { width = 1600, height = 900, refreshRateRatio = s_60Hz },
            new Resolution { width = 1920, height = 1080, refreshRateRatio = s_60Hz },
            new Resolution { width = 2560, height = 1440, refreshRateRatio = s_60Hz },
        };

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRateRatio = s_60Hz }; } }
        public static Resolution[] resolutions { get { return (Resolution[])s_Resolutions.Clone(); } }

        /// <summary>
        /// The size changes at once, is clamped to at least 1, and fullscreenMode is ignored. In
        /// Unity the switch happens when the current frame is finished, and it also sets the
        /// fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            s_Width = Math.Max(1, width);
            s_Height = Math.Max(1, height);
        }

        internal static void Reset()
        {
            s_Width = 1920;
            s_Height = 1080;
        }
    }
}
