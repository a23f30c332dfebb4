using System;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Xunit;

namespace Tests.IdeProject
{
    // The project document: what the IDE reads from a project file before it loads it (the
    // project's generation and upgrade assistant versions, on the project element under the root).
    public class ProjectDocumentTests
    {
        [Fact]
        public void GenerationAndUpgradeAssistantVersionsComeFromTheProjectElementAndMaximumVersionCountsAsUnknown()
        {
            var xml = XDocument.Parse(
                "<FrontEndProject><Project GenerationNumber=\"3\" UpgradeAssistantVersion=\"KeyBeep\" PreviousUpgradeAssistantVersion=\"MaximumVersion\" /></FrontEndProject>");
            var type = typeof(IProjectDocument).Assembly.GetType("Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectDocument", true);
            var document = (IProjectDocument)Activator.CreateInstance(type, xml, "project.neoproj");

            Assert.Equal(3, document.ProjectGeneration);
            Assert.Equal(UnsupportedFeatureVersion.KeyBeep, document.UpgradeAssistantVersion);
            Assert.Equal(default(UnsupportedFeatureVersion), document.PreviousUpgradeAssistantVersion);
        }

        // A project element without a generation number is an old project of the first generation (2),
        // as the generation converters also read it, so the old-project checks apply to it.
        [Fact]
        public void AProjectWithoutAGenerationNumberIsOfTheFirstGeneration()
        {
            var xml = XDocument.Parse("<FrontEndProject><Project /></FrontEndProject>");
            var type = typeof(IProjectDocument).Assembly.GetType("Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectDocument", true);
            var document = (IProjectDocument)Activator.CreateInstance(type, xml, "project.neoproj");

            Assert.Equal(2, document.ProjectGeneration);
        }
    }
}
