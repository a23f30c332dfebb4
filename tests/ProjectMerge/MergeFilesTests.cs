using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ScriptModules;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Extractors;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.PostMergeActions;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Xunit;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

namespace Tests.ProjectMerge
{
    // The merge's own file jobs: where merged files are written, how controller data items are
    // carried over and which script modules count as the extension's.
    [Collection(ServiceContainerCollection.Name)]
    public class MergeFilesTests : MergeTestBase
    {
        private T Create<T>(string name, params object[] args)
        {
            return (T)Activator.CreateInstance(typeof(IFilePersister).Assembly.GetType(name), args);
        }

        [Fact]
        public void AnExtensionFileBesideATemplateFolderOfTheSameStemIsWrittenToItsOwnPlace()
        {
            var template = new ProjectInfo { ProjectFolderPath = Path.Combine(root, "Plant") };
            var extension = new ProjectInfo { ProjectFolderPath = Path.Combine(root, "PlantExtension") };
            var screens = Path.Combine(extension.ProjectFolderPath, "Screens");
            Directory.CreateDirectory(screens);
            File.WriteAllText(Path.Combine(screens, "Main.txt"), "main");
            var output = Path.Combine(root, "Out");

            Create<IFilePersister>("FilePersister").PersistFileInfos(new MergeProjectsInfo(template, extension, null, output), new[] { new FileInfo(Path.Combine(screens, "Main.txt")) });

            Assert.True(File.Exists(Path.Combine(output, "Screens", "Main.txt")));
        }

        [Fact]
        public void ExtensionDataItemsAreNamedAfterTheControllersHighestItem()
        {
            XNamespace ns = SerializerConstants.SerializerNamespace;
            var guid = XmlExtensionIdentifierGuid.ProjectGuidPropertyName;
            var template = new XDocument(new XElement("Controller", new XElement("DataItems",
                new XElement("DataItem", new XAttribute(ns + "Name", "Item1"), new XAttribute(guid, extensionGuid)))));
            var extension = new XDocument(new XElement("Controller", new XAttribute("IsPublic", "true"), new XElement("DataItems",
                new XElement("DataItem", new XAttribute(ns + "Name", "Item3"), new XAttribute(guid, Guid.NewGuid())))));

            Create<IControllersExtractor>("ControllersExtractor", Identifier()).AddExtensionDataItemsToTemplateController(template, extension);

            var names = extension.Descendants("DataItem").Select(d => (string)d.Attribute(ns + "Name"));
            Assert.Equal(new[] { "Item3", "Item4" }, names);
            Assert.Equal("true", (string)extension.Root.Attribute("IsPublic"));
        }

        [Fact]
        public void AScriptModuleWithoutAProjectMarkIsNotTheExtensions()
        {
            var path = Path.Combine(root, "Module1.xml");
            File.WriteAllText(path, "<PeldevioItem><Object Type=\"" + typeof(Peldevio.ApplicationFramework.Tools.ScriptModule.ScriptModule) + "\" Name=\"Module1\" /></PeldevioItem>");

            var isExtension = Create<IScriptModulesXmlExtractor>(typeof(IScriptModulesXmlExtractor).Namespace + ".ScriptModulesXmlExtractor", Identifier()).IsScriptModuleAnExtensionModule(new XmlFileInfo(path));

            Assert.False(isExtension);
        }
    }
}
