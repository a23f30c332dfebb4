using System;
using System.IO;
using Core.Api.Application;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.FileBlacklist;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeBuild
{
    /// <summary>
    /// The build leaves out of the project's output the files that Blacklist.xml in the startup
    /// folder's Configurations names.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class FileBlacklistServiceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "FileBlacklistServiceTests" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EveryEntryOfAListWrittenWithoutWhitespaceIsLeftOut()
        {
            Directory.CreateDirectory(Path.Combine(folder, "Configurations"));
            File.WriteAllText(Path.Combine(folder, "Configurations", "Blacklist.xml"),
                "<Blacklist><IgnoreFilesTag>first.dll</IgnoreFilesTag><IgnoreFilesTag>second.dll</IgnoreFilesTag></Blacklist>");
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), new RuntimeHost { StartupPath = folder });
            ServiceContainerCF.Instance.AddService(typeof(INameService), new ServiceDouble<INameService>().Service);
            IFileBlacklistService blacklist = new FileBlacklistService();

            Assert.True(blacklist.IgnoreFile(Path.Combine(folder, "first.dll")));
            Assert.True(blacklist.IgnoreFile(Path.Combine(folder, "second.dll")));
        }
    }
}
