// Stand-in for Facepunch.Steamworks' SteamClient: plays the Steam client, which is always there and logged in, so
// Init succeeds and IsValid is true until Shutdown. The game is never relaunched through it.
namespace Steamworks
{
    public static class SteamClient
    {
        /// <summary>True after Init, until Shutdown.</summary>
        public static bool IsValid { get; private set; }

        /// <summary>The game was started as the client would start it, so it keeps running.</summary>
        public static bool RestartAppIfNecessary(uint appid)
        {
            return false;
        }

        public static void Init(uint appid, bool asyncCallbacks)
        {
            IsValid = true;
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
