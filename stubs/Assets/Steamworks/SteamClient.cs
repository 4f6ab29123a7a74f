// Stand-in for Facepunch.Steamworks' SteamClient. No Steam client runs here, so Init always fails
// and IsValid stays false; the game then plays offline as it does when Steam is missing.
using System;

namespace Steamworks
{
    public static class SteamClient
    {
        /// <summary>True only after a successful Init, which cannot happen without a Steam client.</summary>
        public static bool IsValid { get; private set; }

        /// <summary>No Steam client can relaunch the game, so the game keeps running as started.</summary>
        public static bool RestartAppIfNecessary(uint appid)
        {
            return false;
        }

        public static void Init(uint appid, bool asyncCallbacks)
        {
            throw new Exception("Steam client is not running; cannot initialize app " + appid + ".");
        }

        /// <summary>Hands the callbacks queued since the last call to their listeners.</summary>
        public static void RunCallbacks()
        {
            SteamUserStats.DispatchQueued();
        }

        public static void Shutdown()
        {
            IsValid = false;
        }
    }
}
