// Stand-in for Facepunch.Steamworks' Steamworks.Data.Achievement: one achievement by its API name,
// unlocked in the in-memory store of SteamUserStats.
namespace Steamworks.Data
{
    public struct Achievement
    {
        public Achievement(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>True once the achievement has been triggered.</summary>
        public bool State => SteamUserStats.IsUnlocked(Name);

        public bool Trigger()
        {
            SteamUserStats.Unlock(this);
            return true;
        }
    }
}
