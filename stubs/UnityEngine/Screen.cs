// Stand-in for UnityEngine.Screen: the window size and mode, kept as values (no display).
using System;

namespace UnityEngine
{
    public static class Screen
    {
        static int s_Width = 1920, s_Height = 1080;
        static readonly Resolution[] s_Resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 },
        };

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get { return 96f; } }
        public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return (Resolution[])s_Resolutions.Clone(); } }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen
        {
            get { return fullScreenMode != FullScreenMode.Windowed; }
            set { fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            s_Width = Math.Max(1, width);
            s_Height = Math.Max(1, height);
            fullScreenMode = fullscreenMode;
        }
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate) { SetResolution(width, height, fullscreenMode); }
        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed); }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }

        internal static void Reset()
        {
            s_Width = 1920;
            s_Height = 1080;
            fullScreenMode = FullScreenMode.FullScreenWindow;
        }
    }
}
