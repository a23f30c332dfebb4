using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.ProjectMerge
{
    // The merge of two projects' scheduler files through the merge's own scheduler command: the
    // extension's own entries join the template's file, one whose ID the template already uses is
    // reported and left out.
    [Collection(ServiceContainerCollection.Name)]
    public class SchedulerMergeTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "merge-" + Guid.NewGuid().ToString("N"));
        private readonly Guid templateGuid = Guid.NewGuid();
        private readonly Guid extensionGuid = Guid.NewGuid();

        public SchedulerMergeTests()
        {
            Directory.CreateDirectory(root);
            ServiceContainerCF.Instance.Clear();
            var encryption = new EncryptionStrategyFactory();
            encryption.RegisterEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(new XmlNonEncryptionStrategyDesigntime());
            encryption.RegisterEncryptionStrategy<IXmlEncryptionStrategyRuntime>(new XmlNonEncryptionStrategyRuntime());
            ServiceContainerCF.Instance.AddService(typeof(IEncryptionStrategyFactory), encryption);
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(root, true);
        }

        private XmlFileInfo SchedulerFile(string name, Guid owner, params (string Name, string Id, Guid Guid)[] entries)
        {
            var path = Path.Combine(root, name + ".xml");
            File.WriteAllText(path, "<PeldevioItem><Object Name=\"Scheduler\" GUID=\"" + owner + "\"><SchedulerInfo>"
                + string.Concat(entries.Select(e => "<Group Name=\"" + e.Name + "\" ID=\"" + e.Id + "\" GUID=\"" + e.Guid + "\" />"))
                + "</SchedulerInfo></Object></PeldevioItem>");
            return new XmlFileInfo(path);
        }

        [Fact]
        public void TheExtensionsOwnEntriesJoinTheTemplateAndOneTakingATemplateIdIsReported()
        {
            var template = SchedulerFile("Template", templateGuid, ("Morning", "1", templateGuid));
            var extension = SchedulerFile("Extension", extensionGuid, ("Morning", "1", templateGuid), ("Evening", "2", extensionGuid), ("Night", "1", extensionGuid));

            // The merge's GUID identifier, told the extension project's GUID by the project file reader.
            var projectFile = new ServiceDouble<IProjectFileExtractor>().On("GetProjectGuid", a => extensionGuid).Service;
            var identifier = new XmlExtensionIdentifierGuid(projectFile);
            identifier.SetExtensionGuid(new XmlFileInfo(Path.Combine(root, "Extension.x4proj")));
            var assembly = typeof(IXmlBasicSettings).Assembly;
            var provider = (IXmlExtensionIdentifierProvider)Activator.CreateInstance(assembly.GetType("XmlExtensionIdentifierProvider"), new object[] { new IXmlExtensionIdentifier[] { identifier } });
            var settings = (IXmlBasicSettings)Activator.CreateInstance(assembly.GetType("SchedulerSettings"), true);
            settings.TemplateXml = template;
            settings.ExtensionXml = extension;
            var command = (XmlBasicCommand)Activator.CreateInstance(assembly.GetType("SchedulerMergeCommand"), new object[] { new XmlBasicExtractor(provider), settings });

            var result = command.Execute();

            var entries = template.XmlFile.Descendants("SchedulerInfo").Elements("Group").Select(g => (string)g.Attribute("Name"));
            Assert.Equal(new[] { "Morning", "Evening" }, entries);
            var error = Assert.Single(result.MergeMessages);
            Assert.Equal(MergeResultStatusSeverity.Error, error.Severity);
            Assert.Contains(" 1:", error.Message);
            Assert.Contains(template, result.MergedFiles);
        }
    }
}
