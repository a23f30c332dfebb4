using OPCDriverManager;
using Xunit;

namespace Tests.IdeProjectManager
{
    public class DriverManagerTests
    {
        [Fact]
        public void LatestGenericDriverEngineVersion_ComparesVersionsByNumber()
        {
            DriverManager.Register(new DriverInfo { Version = "1.9.0" });
            DriverManager.Register(new DriverInfo { Version = "1.10.0" });
            DriverManager.Register(new DriverInfo { Version = "unknown" });

            Assert.Equal("1.10.0", new DriverManager { DriverCategory = "Category" }.GetLatestGenericDriverEngineVersion());
        }
    }
}
