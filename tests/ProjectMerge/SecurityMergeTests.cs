using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Security;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Xunit;

namespace Tests.ProjectMerge
{
    // The merge of two projects' security files through the merge's own security command: the
    // extension's own groups join the template's under new ids, and its users keep their groups; a group
    // that no file holds is left out with a warning.
    [Collection(ServiceContainerCollection.Name)]
    public class SecurityMergeTests : MergeTestBase
    {
        // The command looks for the extension file by its bare name; the files here sit in a temp folder.
        private sealed class AnyFileExists : FileHelper
        {
            public override bool Exists(string path) => true;
        }

        private XmlFileInfo SecurityFile(string name, string groups, string users)
        {
            var path = Path.Combine(root, name + ".config");
            File.WriteAllText(path, "<Security><Groups>" + groups + "</Groups><Users>" + users + "</Users></Security>");
            return new XmlFileInfo(path);
        }

        private static string Group(string id, string name, Guid owner) => "<Group _ID=\"" + id + "\" GroupName=\"" + name + "\" GUID=\"" + owner + "\" />";

        [Fact]
        public void TheExtensionsOwnGroupsJoinTheTemplateUnderNewIdsAndItsUsersKeepThem()
        {
            var template = SecurityFile("Template", Group("peldevio000001", "Operators", templateGuid), "");
            var extension = SecurityFile("Extension",
                Group("peldevio000001", "Operators", templateGuid) + Group("peldevio000003", "Service", extensionGuid) + Group("peldevio000004", "Visitors", extensionGuid),
                "<User GUID=\"" + extensionGuid + "\"><Password>Bob</Password><UserGroups><UserGroup>peldevio000003</UserGroup><UserGroup>peldevio000004</UserGroup><UserGroup>peldevio000009</UserGroup></UserGroups></User>");

            var assembly = typeof(ISecuritySettings).Assembly;
            var settings = (ISecuritySettings)Activator.CreateInstance(assembly.GetType("Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Security.SecuritySettings"), true);
            settings.TemplateSecurityFile = template;
            settings.ExtensionSecurityFile = extension;
            settings.TemplateSecuritySettingsFile = template;
            var extractor = Activator.CreateInstance(assembly.GetType("SecurityExtractor"), new object[] { Identifier() });
            var command = (IMergeCommand)Activator.CreateInstance(assembly.GetType("SecurityMergeCommand"), new object[] { extractor, settings, new AnyFileExists() });

            command.Execute();

            var groups = template.XmlFile.Descendants("Groups").Elements().ToDictionary(g => (string)g.Attribute("_ID"), g => (string)g.Attribute("GroupName"));
            Assert.Equal(new[] { "Operators", "Service", "Visitors" }, groups.Values);
            var user = Assert.Single(template.XmlFile.Descendants("Users").Elements());
            Assert.Equal(new[] { "Service", "Visitors" }, user.Descendants("UserGroups").Elements().Select(g => groups[g.Value]));
        }
    }
}
