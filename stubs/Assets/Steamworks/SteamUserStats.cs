// Stand-in for Facepunch.Steamworks' SteamUserStats: stats and achievements of this user, held in memory for the
// run. Every stat starts at zero and no achievement is unlocked; they change only through the game's own calls.
using System;
using System.Collections.Generic;
using Steamworks.Data;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        static readonly HashSet<string> unlocked = new HashSet<string>();
        static readonly Queue<Achievement> progressQueue = new Queue<Achievement>();

        /// <summary>Raised from RunCallbacks for each achievement that was triggered.</summary>
        public static event Action<Achievement, int, int> OnAchievementProgress;

        /// <summary>Stats come from the Steam client, so they can be requested only while it is valid.</summary>
        public static bool RequestCurrentStats()
        {
            return SteamClient.IsValid;
        }

        public static int GetStatInt(string name)
        {
            return stats.TryGetValue(name, out int value) ? value : 0;
        }

        public static bool SetStat(string name, int value)
        {
            stats[name] = value;
            return true;
        }

        public static bool AddStat(string name, int amount)
        {
            stats[name] = GetStatInt(name) + amount;
            return true;
        }

        public static bool ResetAll(bool includeAchievements)
        {
            stats.Clear();
            if (includeAchievements)
                unlocked.Clear();
            return true;
        }

        internal static bool IsUnlocked(string name)
        {
            return name != null && unlocked.Contains(name);
        }

        internal static void Unlock(Achievement achievement)
        {
            if (unlocked.Add(achievement.Name))
                progressQueue.Enqueue(achievement);
        }

        internal static void DispatchQueued()
        {
            while (progressQueue.Count > 0)
                OnAchievementProgress?.Invoke(progressQueue.Dequeue(), 0, 0);
        }
    }
}
