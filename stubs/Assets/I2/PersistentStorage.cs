// Stand-in for I2 Localization's PersistentStorage: settings I2 keeps between uses, such as the
// chosen language under "I2 Language". Kept in memory for the running game.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class PersistentStorage
    {
        private static readonly Dictionary<string, string> settings = new Dictionary<string, string>();

        public static void SetSetting_String(string key, string value)
        {
            settings[key] = value;
        }

        internal static string GetSetting_String(string key)
        {
            return settings.TryGetValue(key, out string value) ? value : null;
        }
    }
}
