/*
 * Builds an MSBuild project file for a target: the constructor loads an existing project into its
 * own ProjectCollection, appends a WindowsCE property group and five empty item groups, and later
 * calls fill those groups with script, pregenerated, component and referenced-assembly items and
 * set build properties. Two hash sets remember which pregenerated files and directories were
 * already added, so repeated calls on the same instance skip them. A static, shared project path
 * drives how pregenerated directories are turned into relative link paths. SaveToFile must come
 * last; for CE6 targets it reopens the saved XML and rewrites its first property group. Disposing
 * releases the ProjectCollection.
 */
using System;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Platform;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    internal class MSBuildProject : IDisposable
    {
        /// <summary>
        /// Compared case-insensitively with assembly names, and only for Compact Framework
        /// assemblies.
        /// </summary>
        const string systemReferenceName = "mscorlib";
        const string runtimeFullFilePath = "Reference";
        readonly ProjectCollection projectCollection; 
        readonly Project project;
        readonly ProjectRootElement projectRootElement;
        readonly ITargetInfo targetInfo;
        readonly ITarget target;
        readonly ProjectItemGroupElement assembliesItemGroupElement;
        readonly ProjectItemGroupElement screenItemGroupElement;
        readonly ProjectItemGroupElement scriptItemGroupElement;
        readonly ProjectItemGroupElement noneItemGroupElement;
        readonly ProjectItemGroupElement compileItemGroupElement;
        /// <summary>
        /// Pregenerated files already added by AddPregeneratedScriptContent(string[], string), kept
        /// so that a file reached twice becomes one item.
        /// </summary>
        readonly HashSet<string> pregeneratedInfoFiles = new HashSet<string>();
        /// <summary>
        /// Directories already walked by ProcessMultipleFiles; this also stops a repeat walk on
        /// later calls.
        /// </summary>
        readonly HashSet<string> pregeneratedDirectoryFiles = new HashSet<string>();

        readonly FileHelper fileHelper; 

        /// <summary>
        /// Static, so every instance shares the last project path that scriptDirectory read from
        /// the target service.
        /// </summary>
        static string projectFilePath;

        readonly ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory = ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>();

        IProject projectProp;

        internal const string Headless = "HEADLESS";
        internal const string Display = "DISPLAY";
        internal const string DisplayOrHeadless = "DisplayOrHeadless";

        public MSBuildProject(string fileName, ITargetInfo targetInfo, ITarget target)
        {
            fileHelper = new FileHelper();

            projectCollection = new ProjectCollection();

            // The project is loaded into this instance's own collection, which Dispose later
            // releases.
            project = new Project(fileName, null, null, projectCollection);

            var logicalProject = project.GetLogicalProject().FirstOrDefault();

            if (null == logicalProject)
            {
                throw new ArgumentException("Invalid project file");
            }

            // The root that holds the first element in logical order; every group below is
            // appended to it.
            projectRootElement = logicalProject.ContainingProject;

            AddPlatformSpecificProperties();

            this.target = target;

            this.targetInfo = targetInfo;

            // The five groups are appended in this order, and that order is kept in the saved
            // file.
            assembliesItemGroupElement = projectRootElement.AddItemGroup();

            screenItemGroupElement = projectRootElement.AddItemGroup();

            scriptItemGroupElement = projectRootElement.AddItemGroup();

            noneItemGroupElement = projectRootElement.AddItemGroup();

            compileItemGroupElement = projectRootElement.AddItemGroup();
        }

        public void AddGroundWorksScript(string path)
        {
            screenItemGroupElement.AddItem("GroundWorks", path);
        }

        public void AddScriptContent(string outputPath, string[] code)
        {
            foreach (var scriptPath in code)
            {
                // The bare file name becomes the Link only when the path has a folder part; for
                // example "Scripts\A.cs" gets Link "A.cs", and each .cs file is also made
                // dependent on outputPath.
                var itemElement = scriptItemGroupElement.AddItem("Compile", scriptPath);

                if (Path.GetDirectoryName(scriptPath) != string.Empty)
                {
                    itemElement.AddMetadata("Link", Path.GetFileName(scriptPath));
                }

                if (Path.GetExtension(scriptPath) == ".cs")
                {
                    itemElement.AddMetadata("DependentUpon", outputPath);
                }
            }
        }

        public void AddPregeneratedScriptContent(string filePath, string pregeneratedDirectoryAndFileName)
        {
            var fullDirectoryFilePath = Path.Combine(targetInfo.ProjectPath, pregeneratedDirectoryAndFileName);

            // The item is added only when the C# encryption strategy reports that the script
            // exists at the full path under the project folder.
            if (encryptionStrategyFactory.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true).DoesScriptExist(fullDirectoryFilePath))
            {
                var itemElement = screenItemGroupElement.AddItem("Compile", fullDirectoryFilePath);
                itemElement.AddMetadata("Link", Path.GetFileName(fullDirectoryFilePath));
                itemElement.AddMetadata("DependentUpon", filePath);
            }
        }

        public void AddPregeneratedScriptContent(string[] code, string outputPath)
        {
            // A null array adds nothing; empty names and files seen before are skipped.
            if (null == code) { return; }

            foreach (var file in code)
            {
                if (string.IsNullOrEmpty(file) || pregeneratedInfoFiles.Contains(file)) { continue; }

                pregeneratedInfoFiles.Add(file);

                // For example, file "C:\P\Model\X.cs" with outputPath "Model" gives the link
                // "Model\X.cs".
                var newFile = Path.Combine(outputPath, Path.GetFileName(file));

                // The whole ".Globals.cs" suffix is compared, since GetExtension returns only the
                // last extension, ".cs".
                if (file.EndsWith(".Globals.cs", StringComparison.OrdinalIgnoreCase))
                {
                    // On any other target a Globals file adds no item at all.
                    if (target.Id == TargetPlatform.Common)
                    {
                        noneItemGroupElement.AddItem("EmbeddedResource", file).AddMetadata("SubType", "Designer");
                    }
                }
                else
                {
                    // Every other file compiles under the computed link path and is hidden in the
                    // IDE.
                    var itemElement = compileItemGroupElement.AddItem("Compile", file);
                    itemElement.AddMetadata("Link", newFile);
                    itemElement.AddMetadata("Visible", "False");
                }
            }
        }

        public void ProcessMultipleFiles(string[] files)
        {
            if (null == files) { return; }

            foreach (var file in files)
            {
                if (pregeneratedDirectoryFiles.Contains(file)) { continue; }

                pregeneratedDirectoryFiles.Add(file);

                // Depth-first: subfolders are walked before this folder's own files are added.
                ProcessMultipleFiles(Directory.GetDirectories(file));

                InternalProcessMultiple(file);
            }
        }

        private void InternalProcessMultiple(string file)
        {
            int pos;
            char[] b;
            string newModelDirectoryPath;

            var files = Directory.GetFiles(file);

            // Expects file to start with scriptDirectory plus one separator; for example,
            // scriptDirectory "C:\P" and file "C:\P\Model\Sub" give pos 14-4-1=9, and copying from
            // index 5 yields "Model\Sub", the outputPath for that folder's files.
            pos = file.Length - scriptDirectory.Length - 1;
            b = new char[pos];

            file.CopyTo(scriptDirectory.Length + 1, b, 0, pos);
            newModelDirectoryPath = new string(b);

            AddPregeneratedScriptContent(files, newModelDirectoryPath);
        }

        #region COMPONENT IMPORT
        public void AddComponentsToProject(IEnumerable<IRemoteAssembly> assemblies)
        {
            foreach (var assemblyInfo in assemblies)
            {
                // mscorlib for the Compact Framework and names already present as Assembly items
                // are skipped.
                if (!IsCompactFrameworkSystemReference(assemblyInfo) && !AlreadyInProject(assemblyInfo)) 
                {
                    var includedItem = assembliesItemGroupElement.AddItem("Assembly", assemblyInfo.Name);

                    // Assemblies resolved from the GAC are listed by name only; all others get
                    // their file location as HintPath.
                    if (!BelongsToGac(assemblyInfo))
                    {
                        includedItem.AddMetadata("HintPath", assemblyInfo.Location);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if assembly is already in project.
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        bool AlreadyInProject(IRemoteAssembly assembly)
        {
            // Matches only Assembly items, comparing their unevaluated Include with the assembly
            // name, case-sensitively.
            return project.Items.Any(item =>
            {
                if (item.ItemType == "Assembly")
                {
                    return item.UnevaluatedInclude == assembly.Name;
                }

                return false;
            });
        }

        bool IsCompactFrameworkSystemReference(IRemoteAssembly assembly)
        {
            if (assembly.TargetsCompactFramework)
            {
                return string.Compare(assembly.Name, systemReferenceName, true) == 0;
            }

            return false;
        }

        /// <summary>
        /// GAC desktop assemblies count as GAC, while GAC Compact Framework assemblies count only
        /// when strong-named and the target is Common; non-GAC assemblies never do.
        /// </summary>
        bool BelongsToGac(IRemoteAssembly assembly)
        {
            if (!assembly.GlobalAssemblyCache) { return false; }

            if (!assembly.TargetsCompactFramework) { return true; }

            if (IsStrongNamed(assembly))
            {
                return target.Id == TargetPlatform.Common;
            }

            return false;
        }

        bool IsStrongNamed(IRemoteAssembly assembly)
        {
            if (string.IsNullOrEmpty(assembly.Location)) { return false; }

            // Reads the name from the file on disk; GetAssemblyName throws for a missing file or
            // one that is not an assembly, and that exception propagates.
            return (AssemblyName.GetAssemblyName(assembly.Location).Flags & AssemblyNameFlags.PublicKey) == AssemblyNameFlags.PublicKey;
        }
        #endregion

        internal void AddReferencedAssemblies()
        {
            // Each referenced assembly uses its file path as both Include and HintPath, with no
            // duplicate or GAC checks.
            foreach (var writer in GetCurrentProject().ReferencedAssemblies)
            {
                assembliesItemGroupElement.AddItem("Assembly", writer.FilePath)
                    .AddMetadata("HintPath", writer.FilePath);
            }
        }

        public void AddPropertiesToProject(string projectPath)
        {
            project.SetProperty("TargetFrameworkVersion", "v3.5");
            project.SetProperty("ProjectPath", projectPath);
            // Folder paths are written without a trailing slash.
            project.SetProperty("OutputPath", fileHelper.GetDirectoryPathWithoutTrailingSlash(targetInfo.OutputPath));
            project.SetProperty("WorkingDirectory", fileHelper.GetDirectoryPathWithoutTrailingSlash(Application.StartupPath));
            project.SetProperty("CompactFrameworkPath", fileHelper.GetDirectoryPathWithoutTrailingSlash(Directories.CompactFrameworkPath));
            // Invariant formatting gives "True" or "False".
            project.SetProperty("IsGcServerMode", GetCurrentProject().IsGcServerMode.ToString(CultureInfo.InvariantCulture));
            // The property named DisplayOrHeadless receives the value HEADLESS or DISPLAY.
            project.SetProperty(DisplayOrHeadless, (GetCurrentProject().IsHeadless ? Headless : Display));
            // TargetPlatformVersion is set only for CE8 targets.
            if (targetInfo.TerminalDescription.PlatformVersion == TargetPlatformVersion.CE8)
            {
                project.SetProperty("TargetPlatformVersion", targetInfo.TerminalDescription.PlatformVersion.ToString());
            }
            project.SetProperty("CodeAnalysisRuleSet", @"..\..\..\..\ApplicationFramework\CodeAnalysis\ProjectExportable.ruleset");
        }

        private void AddPlatformSpecificProperties()
        {
            projectRootElement.AddPropertyGroup().AddProperty("PlatformFamilyName", "WindowsCE");
        }

        private static string scriptDirectory
        {
            get
            {
                // When the target service is present, the cached static path is refreshed;
                // otherwise the last cached value is returned, which stays null until a service
                // has been found.
                var targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                if (null != targetService)
                {
                    projectFilePath = targetService.CurrentTargetInfo.ProjectPath;
                }

                return projectFilePath;
            }
        }

        IProject GetCurrentProject()
        {
            // Fetched from the project manager on first use and cached for the life of this
            // instance.
            return projectProp ?? (projectProp = ServiceContainerCF.GetServiceSafe<IProjectManager>().Project);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposing the collection releases the project loaded into it; the disposing flag is
            // not consulted.
            if (null != projectCollection)
            {
                projectCollection.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Explicit interface implementation, which does the same as the public Dispose.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        public void SaveToFile(string outputFullpath)
        {
            project.Save(outputFullpath);
            // Must run after Save, because it edits the file that Save just wrote.
            BackwardCompatibility(outputFullpath);
        }

        private void BackwardCompatibility(string csProjFilePath)
        {
            // Only CE6 targets are rewritten; the others keep the file exactly as MSBuild saved
            // it.
            if (targetInfo.TerminalDescription.PlatformVersion != TargetPlatformVersion.CE6)
                return;

            var doc = XDocument.Load(csProjFilePath);
            var ns = doc.Root.Name.Namespace;
            // Looks up only the root's first PropertyGroup, in the document's own namespace; if
            // there is none the file is left as is.
            var projElement = doc.Root.Element(ns + "PropertyGroup");
            if (null == projElement)
                return;

            // The existing group becomes conditional on Release|AnyCPU, and an empty Release|ARM
            // group is placed right after it.
            projElement.SetAttributeValue("Condition", @"'$(Configuration)|$(Platform)' == 'Release|AnyCPU'");
            projElement.SetAttributeValue("Label", "ReleaseAnyCPU");
            XElement appName = new XElement(ns + "PropertyGroup");
            appName.SetAttributeValue("Condition", @"'$(Configuration)|$(Platform)' == 'Release|ARM'");
            appName.SetAttributeValue("Label", "ReleaseARM");
            projElement.AddAfterSelf(appName);

            doc.Save(csProjFilePath);
        }
    }
}
