using Xunit;

namespace Game.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void GameAssemblyLoads()
        {
            Assert.NotNull(typeof(SmokeTests).Assembly);
        }
    }
}
