using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Xunit;

namespace Tests.ProjectMerge
{
    // The merge of two projects' scheduler files through the merge's own scheduler command: the
    // extension's own entries join the template's file, one whose ID the template already uses is
    // reported and left out.
    [Collection(ServiceContainerCollection.Name)]
    public class SchedulerMergeTests : MergeTestBase
    {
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

            var assembly = typeof(IXmlBasicSettings).Assembly;
            var settings = (IXmlBasicSettings)Activator.CreateInstance(assembly.GetType("SchedulerSettings"), true);
            settings.TemplateXml = template;
            settings.ExtensionXml = extension;
            var command = (XmlBasicCommand)Activator.CreateInstance(assembly.GetType("SchedulerMergeCommand"), new object[] { new XmlBasicExtractor(Identifier()), settings });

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
