using System.IO;
using Peldevio.ApplicationFramework.Common.Utilities;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// The compressed project leaves out the project's output folders and everything beneath them;
    /// it asks DirectoryHelper.IsSubFolder which folders lie beneath.
    /// </summary>
    public class DirectoryHelperTests
    {
        [Fact]
        public void AFolderWhoseNameOnlyBeginsWithTheOutputFoldersNameIsNotBeneathIt()
        {
            string output = Path.Combine(Path.GetTempPath(), "Project1", "Output");
            var helper = new DirectoryHelper();

            Assert.False(helper.IsSubFolder(output, output + "Backup"));
            Assert.True(helper.IsSubFolder(output, Path.Combine(output, "Debug")));
        }
    }
}
