using Peldevio.ApplicationFramework.Controls.ComponentLibrary;
using Xunit;

namespace Tests.IdeControls
{
    public class ComponentLibraryFileTests
    {
        [Fact]
        public void AZipFileIsAComponentLibraryFileWhateverTheCaseAndAnImageIsNot()
        {
            Assert.True(ComponentLibraryHelper.IsComponentLibraryFile(@"C:\Lib\Pump.ZIP"));
            Assert.False(ComponentLibraryHelper.IsComponentLibraryFile(@"C:\Lib\Pump.png"));
        }
    }
}
