using System;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Xunit;

namespace Tests.ProjectMerge
{
    public class PreMergeValidatorTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "merge-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private ProjectInfo Project(string name, string dictionary)
        {
            var folder = Path.Combine(root, name);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name + ".x4proj"), "<Project />");
            File.WriteAllText(Path.Combine(folder, "Designer.de-DE.csv"), dictionary);
            return new ProjectInfo { ProjectFolderPath = folder };
        }

        [Fact]
        public void AConflictingDictionaryStopsTheMerge()
        {
            var template = Project("Template", "Text,Translation\nStart,Start\nStop,Stop\n");
            var extension = Project("Extension", "Text,Translation\nStart,Los\nStart,Anfang\n");
            // The validator the merge tool composes (internal to the merge), with the merge's own file services.
            var type = typeof(IPreMergeValidator).Assembly.GetType("Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project.PreMergeValidator");
            var validator = (IPreMergeValidator)type.GetConstructors().Single(c => c.GetParameters().Length == 4)
                .Invoke(new object[] { null, new DirectoryService(), new FileInfoFactory(), null });

            var status = validator.ValidateAll(new MergeProjectsInfo(template, extension, null, Path.Combine(root, "Out")), out var details);

            Assert.Equal(ValidationStatus.ConflictingDictionary, status);
            Assert.Contains(Path.Combine(extension.ProjectFolderPath, "Designer.de-DE.csv"), details);
            Assert.DoesNotContain(template.ProjectFolderPath + Path.DirectorySeparatorChar, details);
        }
    }
}
