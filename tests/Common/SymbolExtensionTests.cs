using Peldevio.ApplicationFramework.Common.Constants;
using Xunit;

namespace Tests.Common
{
    public class SymbolExtensionTests
    {
        [Fact]
        public void AFileExtensionIsMatchedAgainstTheStarDotPatternsOfTheSupportedImages()
        {
            Assert.True(SymbolConstants.IsImageExtensionSupported(".PNG"));
            Assert.False(SymbolConstants.IsImageExtensionSupported(".freon"));
            Assert.True(SymbolConstants.IsSymbolExtensionSupported(".freon"));
        }
    }
}
