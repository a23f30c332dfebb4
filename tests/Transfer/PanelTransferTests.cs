using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;
using Transfer;
using Transfer.Communication;
using Transfer.Project;
using Xunit;

namespace Tests.Transfer
{
    public class PanelTransferTests
    {
        /// <summary>
        /// A panel that closes the connection before a whole reply ends the read with an error;
        /// the read does not go round for ever.
        /// </summary>
        [Fact]
        public void ACutOffReplyEndsTheReadWithAnError()
        {
            var clientType = typeof(TransferService).Assembly.GetType("TransferClient", true);
            var client = Activator.CreateInstance(clientType, BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { "127.0.0.1", new Progress<TransferResult>() }, null);
            var read = Task.Run(() => (Task)clientType.GetMethod("ReadCommandAsync", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(client, new object[] { new BinaryReader(new MemoryStream(new byte[] { 1 })), 1000 }));

            Assert.Same(read, Task.WhenAny(read, Task.Delay(10000)).Result);
            Assert.True(read.IsFaulted);
        }

        /// <summary>
        /// Files the panel holds directly in its module folder are kept by a transfer, not deleted.
        /// </summary>
        [Fact]
        public void FilesInThePanelsModuleFolderAreKept()
        {
            var modules = (string)typeof(TransferService).Assembly.GetType("StringTable", true)
                .GetMethod("GetString", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { 20673 });
            var moduleFile = Path.Combine(modules, "Module.dll");
            var output = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                var provider = new ProjectFilesProvider { OutputPath = output };

                var files = provider.GenerateFilePaths(new Panel(moduleFile), true, false);

                Assert.Contains(moduleFile, files.FilesToKeep);
            }
            finally
            {
                Directory.Delete(output, true);
            }
        }

        private sealed class Panel : ITerminalInfoSubset
        {
            private readonly string file;
            public Panel(string file) { this.file = file; }
            public bool IsPc => true;
            public bool IsWindowsCe => false;
            public string TerminalBrandId => "";
            public string TerminalHardwareId => "";
            public string TargetPath => "/Project";
            public string TargetProjectPath => "/Project";
            public string ActiveIme => "";
            public IEnumerable<string> InstalledCabs => Enumerable.Empty<string>();
            public bool HasFileInfo => true;
            public XmlElement GetProjectFolderElement(string targetPath) => new XmlDocument().CreateElement("Folder");
            public XmlElement GetFolderElement(string folderPath) => null;
            public IEnumerable<string> GetFiles(XmlElement folderElement) => new[] { file };
            public string GetFileDate(XmlElement folderElement, string fileName) => "";
        }
    }
}
