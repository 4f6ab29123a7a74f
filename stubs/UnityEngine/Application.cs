// Stand-in for UnityEngine.Application: paths, frame rate, focus and quitting. persistentDataPath is a real
// folder: PlayerLoop.PersistentDataPath if the host set it, else $UNITY_PERSISTENT_DATA_PATH, else a folder
// under the user's local application data. dataPath is the folder the game's binaries run from.
using System;
using System.IO;

namespace UnityEngine
{
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        internal static string s_PersistentDataPath;
        internal static bool s_IsFocused = true;

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(env))
                    {
                        string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
                        env = Path.Combine(root, "unity3d", companyName, productName);
                    }
                    s_PersistentDataPath = env;
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath.TrimEnd('/', '\\');
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        /// <summary>
        /// Fixed here; Unity returns the company and product names from the player settings.
        /// </summary>
        public static string companyName { get { return "DefaultCompany"; } }
        public static string productName { get { return "Game"; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return s_IsFocused; } }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        // Handlers may return false to cancel the quit.
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;

        /// <summary>
        /// Unlike Unity's player, this never ends the process: it only runs the handlers,
        /// OnApplicationQuit and quitting, then returns.
        /// </summary>
        public static void Quit()
        {
            var handlers = wantsToQuit;
            if (handlers != null)
                foreach (Func<bool> h in handlers.GetInvocationList())
                    if (!h()) return;
            foreach (var o in Lifecycle.AllObjects())
                if (o is MonoBehaviour mb && mb.isActiveAndEnabled) Lifecycle.Call(mb, "OnApplicationQuit");
            quitting?.Invoke();
        }

        internal static void Reset()
        {
            s_IsFocused = true;
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
            wantsToQuit = null;
            quitting = null;
        }
    }
}
