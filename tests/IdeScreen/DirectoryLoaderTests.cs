using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Ide.AssemblyReference;
using Xunit;

namespace Tests.IdeScreen
{
    /// <summary>
    /// A directory loader lists the assemblies of a folder and of its designer metadata subfolder
    /// by assembly name, as the toolbox does for the compact framework folder.
    /// </summary>
    public sealed class DirectoryLoaderTests
    {
        [Fact]
        public void AssemblyCache_KeepsTheFolderFileWhenTheMetadataFolderHoldsTheSameAssembly()
        {
            var directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var assemblyPath = typeof(log4net.Core.Level).Assembly.Location;
            Directory.CreateDirectory(Path.Combine(directory, "DesignerMetaData"));
            try
            {
                var folderFile = Path.Combine(directory, "log4net.dll");
                File.Copy(assemblyPath, folderFile);
                File.Copy(assemblyPath, Path.Combine(directory, "DesignerMetaData", "log4net.dll"));

                var cache = new DirectoryLoader(directory).AssemblyCache;

                Assert.Equal(folderFile, cache.Single().Value);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }
    }
}
