/*
 * Produces solution, project, driver-targets, VS Code and other files from text templates embedded
 * in this assembly under the TEMPLATES_PATH resource prefix. Each template is read through
 * GetEmbeddedFileContent and has its bracketed placeholders replaced with values from the
 * environment, the project manager or the caller. The result is written through
 * WriteToFileIfChanged, which touches the disk only when the text differs. Project and
 * driver-targets templates are instead returned as parsed XDocuments; the caller edits them and
 * later passes them as text to SaveProjectFile or SaveDriverTargets. The environment, project
 * manager and tool manager are lazy and are resolved only when a method needs them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using DotNetConfig = Peldevio.ApplicationFramework.Interfaces.Constants.DotNetSdkConfig;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.vNext
{
    /// <summary>
    /// Provides raw template contents with properly deferred
    /// variable replacements.
    /// </summary>
    internal sealed class TemplateHandlerService : ITemplateHandlerService
    {
        #region Constants

        /// <summary>
        /// A resource name is this prefix plus the template file name, so "NetCore.csproj" is
        /// looked up as this prefix followed by NetCore.csproj.
        /// </summary>
        const string TEMPLATES_PATH = "Peldevio.ApplicationFramework.Tools.Build.BuildManager.Templates.";

        const string APPLICATION_SOLUTION_FILE_EXTENSION = ".sln";
        const string BUILD_SOLUTION_TEMPLATE_WITH_GENERATOR = "SolutionWithGenerator.sln";
        const string BUILD_SOLUTION_TEMPLATE = "Solution.sln";
        const string NETCORE_TEMPLATE_NAME = "NetCore.csproj";
        const string DRIVER_TARGETS_TEMPLATE_NAME = "Drivers.targets";
        const string PROJECT_FILE_EXTENSION = ".csproj";
        const string DRIVER_TARGETS_PROJECT_FILE_NAME = "Drivers.targets";
        const string VSCODE_TEMPLATE_PREFIX = "VSCode.";
        const string LAUNCH_CONFIGURATION_FILE_NAME = "launch.json";
        const string TASKS_CONFIGURATION_FILE_NAME = "tasks.json";
        const string DOTNET_EXECUTABLE_NAME = "dotnet.exe";

        #endregion

        #region Read-only variables

        /// <summary>
        /// These are lazy wrappers whose Value is read only inside methods, so constructing this
        /// service does not require them to be ready.
        /// </summary>
        readonly ILazy<IIxEnvironmentService> ixEnvironmentService;
        readonly IFileWrapper fileWrapper;
        readonly ILazy<IProjectManager> projectManager;
        readonly ILazy<IToolManagerIde> toolManagerService;

        #endregion

        #region Constructors

        public TemplateHandlerService(ILazy<IIxEnvironmentService> ixenvironmentService, IFileWrapper fileWrapper,
                                      ILazy<IProjectManager> projectManager, ILazy<IToolManagerIde> toolManagerService)
        {
            this.ixEnvironmentService = ixenvironmentService;
            this.fileWrapper = fileWrapper;
            this.projectManager = projectManager;
            this.toolManagerService = toolManagerService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns an empty string when no resource matches the name. Callers that parse the result
        /// as XML will then fail with a parse error rather than a missing-resource error.
        /// </summary>
        private string GetEmbeddedFileContent(string file)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(TEMPLATES_PATH + file))
            {
                if (stream != null)
                    using (var sr = new StreamReader(stream, Encoding.Default))
                        return sr.ReadToEnd();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns true only when the file was written, which lets SaveProjectFile report whether
        /// the project file actually changed.
        /// </summary>
        private bool WriteToFileIfChanged(string content, string filepath)
        {
            bool write = HasFileChanged(filepath, content);

            if (write)
                this.fileWrapper.WriteAllText(filepath, content);

            return write;
        }

        /// <summary>
        /// A missing file compares as empty, so empty content for a missing path counts as
        /// unchanged and no file is created.
        /// </summary>
        private bool HasFileChanged(string filepath, string content)
        {
            return (this.fileWrapper.Exists(filepath) ? this.fileWrapper.ReadAllText(filepath) : string.Empty) != content;
        }

        /// <summary>
        /// Creates the file only when it is absent. An existing launch.json or tasks.json is never
        /// overwritten, so later edits to it survive.
        /// </summary>
        private void CreateBindingFiles(string folder, string projectName, string filename)
        {
            var filePath = Path.Combine(folder, filename);

            if (!fileWrapper.Exists(filePath))
            {
                // The dotnet.exe path is written into the JSON with forward slashes.
                string dotNetPath = Path.Combine(ixEnvironmentService.Value.GetDotNetSdkPath(), DOTNET_EXECUTABLE_NAME).Replace(@"\", "/");

                string content = GetEmbeddedFileContent(VSCODE_TEMPLATE_PREFIX + filename);
                // Every "x64" in the template, not just one field, becomes the lowercased OS
                // architecture of the machine running this code.
                content = content.Replace("[STRUID]", projectName).Replace("[PELDEVIO_ROOT]", dotNetPath).Replace(@"$_SERVER['MONIKER']", DotNetConfig.DotNetMoniker)
                                 .Replace("x64", RuntimeInformation.OSArchitecture.ToString().ToLower());

                fileWrapper.WriteAllText(filePath, content);
            }
        }

        /// <summary>
        /// Replacements run one after another in dictionary order, so a later key can match text
        /// that an earlier value inserted. A null dictionary leaves the content unchanged.
        /// </summary>
        private static string ReplaceMany(string content, Dictionary<string, string>? replacements)
        {
            if (replacements != null)
            {
                foreach (KeyValuePair<string, string> replacement in replacements)
                {
                    content = content.Replace(replacement.Key, replacement.Value);
                }
            }

            return content;
        }

        string ITemplateHandlerService.GetEmbeddedFileContent(string file)
        {
            return GetEmbeddedFileContent(file);
        }

        void ITemplateHandlerService.CreateSolutionFile(string filePath, string solutionFileName, bool isGenerator, bool createNewSolution)
        {
            string fullFilepathWithName = Path.Combine(filePath, solutionFileName + APPLICATION_SOLUTION_FILE_EXTENSION);
            // The template choice depends on createNewSolution alone. isGenerator only decides
            // whether [SRC_ROOT] is filled below.
            string template = createNewSolution ?
                BUILD_SOLUTION_TEMPLATE_WITH_GENERATOR :
                BUILD_SOLUTION_TEMPLATE;

            string content = GetEmbeddedFileContent(template);

            // Runs before the placeholder replacements, on the raw template text, so the template
            // must parse as XML with its placeholders still in it.
            ApplyVsVersions(ref content);

            if (!isGenerator && createNewSolution)
                content = content.Replace(@"[SRC_ROOT]", this.ixEnvironmentService.Value.GetSourceFolder());

            // The solution name supplies [PROJECT_NAME], and the current project's Guid supplies
            // [PROJECT_GUID].
            content = content.Replace(@"[PROJECT_GUID]", projectManager.Value.Project.Guid.ToString()).Replace("[PROJECT_NAME]", solutionFileName);

            WriteToFileIfChanged(content, fullFilepathWithName);
        }

        /// <summary>
        /// Parses the solution template as XML and lets each loaded tool that supports deep
        /// debugging adjust it. The content is reserialized only when the hook reports a change;
        /// otherwise the original text is kept exactly. Whitespace is preserved on load and on
        /// save, so the untouched parts keep their layout.
        /// </summary>
        private void ApplyVsVersions(ref string content)
        {
            var extensions = toolManagerService.Value.Tools.OfType<IExtensionSupportsDeepDebugging>();
            var solution = XDocument.Parse(content, LoadOptions.PreserveWhitespace);
            var changesMade = ExtensionDeepDebugHelper.DeepDebugHook(extensions, solution);

            if (changesMade)
            {
                content = solution.ToString(SaveOptions.DisableFormatting);
            }
        }

        void ITemplateHandlerService.CreateVSCodeConfigurationFiles(string filePath, string projectFileName)
        {
            string vscodeFolder = Path.Combine(filePath, ".vscode");

            // Does nothing when the folder already exists.
            Directory.CreateDirectory(vscodeFolder);
            CreateBindingFiles(vscodeFolder, projectFileName, LAUNCH_CONFIGURATION_FILE_NAME);

            CreateBindingFiles(vscodeFolder, projectFileName, TASKS_CONFIGURATION_FILE_NAME);
        }

        XDocument ITemplateHandlerService.CreateProjectFromTemplate()
        {
            string dotnetTemplateContent = GetEmbeddedFileContent(NETCORE_TEMPLATE_NAME);

            return XDocument.Parse(dotnetTemplateContent);
        }

        XDocument ITemplateHandlerService.CreateDriverTargetsFromTemplate()
        {
            return XDocument.Parse(GetEmbeddedFileContent(DRIVER_TARGETS_TEMPLATE_NAME));
        }

        /// <summary>
        /// The returned flag is true only when the .csproj text differed and was rewritten.
        /// </summary>
        bool ITemplateHandlerService.SaveProjectFile(string filePath, string projectName, string content)
        {
            string fullFilepathWithName = Path.Combine(filePath, projectName + PROJECT_FILE_EXTENSION);

            return WriteToFileIfChanged(content, fullFilepathWithName);
        }

        void ITemplateHandlerService.SaveDriverTargets(string filePath, string content)
        {
            string fullFilepathWithName = Path.Combine(filePath, DRIVER_TARGETS_PROJECT_FILE_NAME);

            WriteToFileIfChanged(content, fullFilepathWithName);
        }

        /// <summary>
        /// A blank outputName falls back to the template name. With conditionalCreated false, an
        /// existing file is left alone; with true, it is rewritten whenever the template output
        /// differs from it.
        /// </summary>
        void ITemplateHandlerService.CreateSimpleFile(string templateName, string filePath, string outputName, bool conditionalCreated, Dictionary<string, string>? replacements)
        {
            string file = string.IsNullOrWhiteSpace(outputName) ? templateName : outputName;
            string fullFilepath = Path.Combine(filePath, file);

            if (!conditionalCreated && this.fileWrapper.Exists(fullFilepath))
                return;

            string content = GetEmbeddedFileContent(templateName);

            content = ReplaceMany(content, replacements);

            WriteToFileIfChanged(content, fullFilepath);
        }
        #endregion
    }
}
