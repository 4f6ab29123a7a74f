using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        /// <summary>The example's own start: BaseLevel boots to the main menu and the applied settings are saved.</summary>
        [Fact]
        public void BootReachesMainMenuAndSavesSettings()
        {
            string dataPath = TestHost.Reset();
            try
            {
                Assert.True(GameHost.Boot(dataPath, 20000));
                Assert.Empty(PlayerLoop.Exceptions);
                Assert.True(File.Exists(Path.Combine(dataPath, "settings.set")));
            }
            finally
            {
                PlayerLoop.Reset();
            }
        }
    }
}
