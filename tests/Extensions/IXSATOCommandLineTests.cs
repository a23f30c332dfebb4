using System.IO;
using System.Linq;
using System.Reflection;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CommandLine;
using Xunit;

namespace Tests.Extensions
{
    public class IXSATOCommandLineTests
    {
        private const string ParserType = "Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.CommandLine.IXSATOCommandLineParser";

        // The brand tool's parser over the IDE's command line service, as the tool builds it.
        private static object Parser(params string[] arguments)
        {
            ICommandLineService commandLine = new CommandLineTool();
            commandLine.Arguments = arguments;
            var type = typeof(ICreateNewProjectWizardSettingsService).Assembly.GetType(ParserType);
            return type.GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).Single().Invoke(new object[] { commandLine, null, null });
        }

        private static object Call(object parser, string member)
        {
            var property = parser.GetType().GetProperty(member, BindingFlags.NonPublic | BindingFlags.Instance);
            return property != null ? property.GetValue(parser) : parser.GetType().GetMethod(member, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(parser, null);
        }

        [Fact]
        public void ASmartControllerProjectIsCreatedInTheFolderGivenOnTheCommandLine()
        {
            var work = Path.Combine(Path.GetTempPath(), "Work");
            var parser = Parser("/CreateSmartControllerProject", "/ProjectFolder=" + Path.Combine(work, "Proj", "App"), "/ProjectDocumentation=" + Path.Combine(work, "Doc.pdf"));

            var settings = (ICreateNewProjectWizardSettingsService)Call(parser, "GetCreateNewProjectWizardSettingsService");

            Assert.Equal("SmartController", Call(parser, "ProjectStartMode").ToString());
            Assert.Equal("Proj", settings.ProjectName);
            Assert.Equal(work, settings.ProjectLocation);
            Assert.Equal(Path.Combine(work, "Doc.pdf"), settings.ImportProjectFilePath);
            Assert.Null(settings.SelectedTerminal);
            Assert.False(settings.IsSelectLocationAvailable);
        }

        // The welcome screen opens ProjectPath in its NewProject case (its project manager's
        // contract names WPF types, so the parser's answers are checked here).
        [Fact]
        public void TheOpenProjectSwitchGivesTheProjectTheWelcomeScreenOpens()
        {
            var project = Path.Combine(Path.GetTempPath(), "Work", "Demo", "Demo.peldevio");
            var parser = Parser("/OpenProject=" + project);

            Assert.Equal("NewProject", Call(parser, "StartMode").ToString());
            Assert.Equal(project, Call(parser, "ProjectPath"));
        }

        [Fact]
        public void TheMultiportSwitchAloneStartsNoMultiportProject()
        {
            Assert.Equal("Off", Call(Parser("/CreateMultiportProject"), "ProjectStartMode").ToString());
            Assert.Equal("Multiport", Call(Parser("/CreateMultiportProject", "/CreateSiemensTia"), "ProjectStartMode").ToString());
        }
    }
}
