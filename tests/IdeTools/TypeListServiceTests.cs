using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.TypeList;
using Xunit;

namespace Tests.IdeTools
{
    public class TypeListServiceTests
    {
        /// <summary>
        /// The type list of a project in the given folder (the service reads the folder from the open project).
        /// </summary>
        private sealed class FolderTypeListService : TypeListService
        {
            private readonly string folder;

            public FolderTypeListService(string folder) : base(null, null, null, null, null)
            {
                this.folder = folder;
            }

            protected override string ThirdPartyFolderPath => folder;
        }

        private static IRemoteType Control(string fullName)
        {
            return new RemoteType { FullName = fullName, Assembly = new RemoteAssembly { Location = "Vendor.dll" } };
        }

        [Fact]
        public void RemovingControlsWhereOneIsNotListedStillRemovesTheOthers()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var typesFile = Path.Combine(folder, "Types.xml");
            new XDocument(new XElement("Types",
                new XElement("Types", new XAttribute("FullName", "Vendor.Gauge"), new XAttribute("Assembly", "Vendor.dll")),
                new XElement("Types", new XAttribute("FullName", "Vendor.Slider"), new XAttribute("Assembly", "Vendor.dll")))).Save(typesFile);
            var typeList = new FolderTypeListService(folder);
            try
            {
                ((ITypeListService)typeList).RemoveThirdPartyControls(new[] { Control("Vendor.Knob"), Control("Vendor.Gauge") });

                var listed = XDocument.Load(typesFile).Root.Elements("Types").Select(e => e.Attribute("FullName").Value);
                Assert.Equal(new[] { "Vendor.Slider" }, listed);
            }
            finally
            {
                typeList.Dispose();
                Directory.Delete(folder, true);
            }
        }
    }
}
