using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Core.Api.Application;
using Core.Api.CrossReference;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference;
using Peldevio.ApplicationFramework.Tools.Screen;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenId;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeBuild
{
    /// <summary>
    /// The screen ID file the IDE's build writes goes to the output where the runtime's screen ID
    /// service reads it (Projects beside the exe), and the runtime finds a screen there by its number.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class ScreenIDsOutputTests : IDisposable
    {
        private readonly string project = Path.Combine(Path.GetTempPath(), "ScreenIDsOutputTests" + Guid.NewGuid().ToString("N"));
        private readonly string output = Path.Combine(Path.GetTempPath(), "ScreenIDsOutputTestsExe" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(project, true);
            Directory.Delete(output, true);
        }

        [Fact]
        public void TheRuntimeFindsAScreenByTheNumberTheBuildWrote()
        {
            Directory.CreateDirectory(project);
            Directory.CreateDirectory(output);
            ServiceContainerCF.Instance.Clear();
            ITargetInfo target = new TargetInfo();
            target.ProjectPath = project;
            target.GeneratedPath = Path.Combine(project, "Build");
            ServiceContainerCF.Instance.AddService(typeof(ITargetService), new ServiceDouble<ITargetService>().On("get_CurrentTargetInfo", a => target).Service);
            ServiceContainerCF.Instance.AddService(typeof(ICrossReferenceService), new ServiceDouble<ICrossReferenceService>()
                .On("GetReferences", a => new List<IScreenIDCrossReferenceItem> { new ScreenIDCrossReferenceItem("Pumps", 5), new ScreenIDCrossReferenceItem("Tanks", 7) }).Service);
            ServiceContainerCF.Instance.AddService(typeof(ITemplateHandlerService), new ServiceDouble<ITemplateHandlerService>()
                .On("CreateProjectFromTemplate", a => new XDocument(new XElement("Project"))).On("CreateDriverTargetsFromTemplate", a => new XDocument(new XElement("Project"))).Service);
            ServiceContainerCF.Instance.AddService(typeof(IToolManagerIde), new ServiceDouble<IToolManagerIde>().On("get_Tools", a => new List<global::Core.Api.Tools.ITool>()).Service);
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), new RuntimeHost { StartupPath = output });

            // The build writes the file, then its project container lists the tools' files handed to the output
            // (AddAdditionalFilesToProject's first half; its second, the fonts, names WPF types Mono lacks).
            new ScreenIDsXmlFileWriter().CreateScreenIDXmlFile();
            var containerType = typeof(ScreenIDsXmlFileWriter).Assembly.GetType("Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations.NetCoreProjectContainer", true);
            var container = Activator.CreateInstance(containerType, true);
            containerType.GetMethod("CreateNewProject").Invoke(container, new object[] { "Panel", target, null });
            containerType.GetMethod("AddContentToAdditionalFilesGroup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(container, null);
            var projectFile = (XDocument)containerType.GetField("m_ProjectFile", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(container);

            var item = Assert.Single(projectFile.Descendants(), e => e.Element("Link") != null);
            Assert.Equal("PreserveNewest", (string)item.Element("CopyToOutputDirectory"));
            // The compile copies the item (its "." is the project folder) to the output under its link.
            string source = Path.Combine(project, ((string)item.Attribute("Include")).Replace('\\', '/'));
            string copy = Path.Combine(output, ((string)item.Element("Link")).Replace('\\', '/'));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(source, copy);

            Assert.Equal(new ScreenIDSettings().PathToXmlFile, copy);
            var runtime = new ScreenIDService();
            Assert.True(((IScreenIDService)runtime).ScreenIdExists(7));
            Assert.False(((IScreenIDService)runtime).ScreenIdExists(6));
            Assert.Equal("Tanks", runtime.ScreenIDs.Single(screen => screen.ScreenId == 7).ScreenName);
        }
    }
}
