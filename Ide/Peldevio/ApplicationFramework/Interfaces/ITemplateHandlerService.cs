using System.Collections.Generic;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Creates a project's build files from the IDE's templates (TemplateHandlerService implements it).
    /// </summary>
    public interface ITemplateHandlerService
    {
        string GetEmbeddedFileContent(string file);
        void CreateSolutionFile(string filePath, string solutionFileName, bool isGenerator, bool createNewSolution);
        void CreateVSCodeConfigurationFiles(string filePath, string projectFileName);
        XDocument CreateProjectFromTemplate();
        XDocument CreateDriverTargetsFromTemplate();
        bool SaveProjectFile(string filePath, string projectName, string content);
        void SaveDriverTargets(string filePath, string content);
        void CreateSimpleFile(string templateName, string filePath, string outputName, bool conditionalCreated, Dictionary<string, string> replacements);
    }
}
