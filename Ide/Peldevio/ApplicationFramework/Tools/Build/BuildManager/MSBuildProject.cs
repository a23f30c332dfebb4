/*
 * Builds an MSBuild project file from an existing one by loading it, appending a Release
 * configuration and empty item groups, then filling those groups through the Add and Set methods
 * before SaveProject writes the result. The constructor must run first, because it creates the
 * item groups every Add method writes into. Callers add compile files, content files found by
 * walking folders, and assembly references filtered by Compact Framework and platform rules, then
 * set build properties. SaveProject must come last: it saves the project and then reopens the
 * saved XML to insert a manifest-embedding target. Project and service lookups go through the
 * shared service container.
 */
using System;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager
{
    class MSBuildProject : IDisposable
    {

        private const string defaultAssemblyName = "mscorlib";
        private const string referenceItemType = "Reference";
        /// <summary>
        /// The collection owns the loaded project and is the only resource released by Dispose.
        /// </summary>
        private readonly ProjectCollection projectCollection;
        private readonly Project project;
        private readonly ProjectRootElement projectRootElement;
        private readonly ITargetInfo targetInfo;
        private readonly ITarget target;
        private readonly ProjectItemGroupElement projectReferencesItemGroup;
        private readonly ProjectItemGroupElement projectItemGroup;
        private readonly ProjectItemGroupElement compileItemGroup;
        private readonly ProjectItemGroupElement noneItemGroup;
        private readonly ProjectItemGroupElement otherContentItemGroup;
        /// <summary>
        /// Holds full source file paths, not directories; it keeps a file from being added twice
        /// across AddFiles calls.
        /// </summary>
        private readonly HashSet<string> directoriesAdded;
        /// <summary>
        /// Folders already walked by RecurseFiles, so a folder passed twice or reached twice is
        /// scanned once.
        /// </summary>
        private readonly HashSet<string> directoriesExplored;
        private readonly FileHelper fileHelper;
        private readonly string outputProjectPath;
        /// <summary>
        /// Static cache shared by all instances, refreshed on each read of ProjectPath while the
        /// target service is available.
        /// </summary>
        private static string projectPath;
        internal const string HEADLESS_PROPERTY = "HEADLESS";
        internal const string DISPLAY_PROPERTY = "DISPLAY";
        internal const string TARGET_PROPERTY = "DisplayOrHeadless";

        private readonly ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory;
        private IProject peldevioProject;

        public MSBuildProject(string projectPath, ITargetInfo targetInfo, ITarget target)
        {
            this.outputProjectPath = projectPath;
            this.fileHelper = new FileHelper();
            this.projectCollection = new ProjectCollection();
            // Loads the existing project file at projectPath into its own collection; the same
            // path is later overwritten by SaveProject.
            this.project = new Project(projectPath, null, null, this.projectCollection);


            // The first logical element gives the root element that owns it; an empty project
            // yields nothing and construction fails.
            var projectTag = project.GetLogicalProject().FirstOrDefault();
            if (projectTag == null)
            {
                throw new ArgumentException(StringTable.FailedToCreateProject);
            }
            this.projectRootElement = projectTag.ContainingProject;

            // The Release configuration group is appended before any item group, so it comes first
            // among the added elements.
            CreateConfigurationPropertyElements();
            this.targetInfo = targetInfo;
            this.target = target;
            // Item groups are appended in this order (references, project items, compile, None,
            // other content), which fixes their order in the saved XML.
            this.projectReferencesItemGroup = projectRootElement.AddItemGroup();
            this.directoriesAdded = new HashSet<string>();
            this.directoriesExplored = new HashSet<string>();
            this.projectItemGroup = projectRootElement.AddItemGroup();
            this.compileItemGroup = projectRootElement.AddItemGroup();
            this.noneItemGroup = projectRootElement.AddItemGroup();
            this.otherContentItemGroup = projectRootElement.AddItemGroup();
            encryptionStrategyFactory = ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>();
        }

        public void AddBuildSettings(string targetFrameworkVersion)
        {
            // Written as an item in the project item group rather than as a property.
            projectItemGroup.AddItem(@"TargetFrameworkVersion", targetFrameworkVersion);
        }

        public void AddCompileFiles(string applicationGeneratedParentDirName, string[] filePaths)
        {

            var relativeCompileSourceFiles = filePaths;

            foreach (var relativeSourcePath in relativeCompileSourceFiles)
            {
                var item = compileItemGroup.AddItem(@"Compile", relativeSourcePath);

                // A path with a folder part gets a Link of just its file name: "Gen\Form1.cs" gets
                // Link "Form1.cs", while "Form1.cs" gets none.
                if (Path.GetDirectoryName(relativeSourcePath) != string.Empty)
                {
                    item.AddMetadata("Link", Path.GetFileName(relativeSourcePath));
                }

                if (Path.GetExtension(relativeSourcePath) == ".Designer.cs")
                {
                    item.AddMetadata("DependentUpon", applicationGeneratedParentDirName);
                }       
            }       
        }

        public void AddScriptFile(string applicationGeneratedParentDirName, string fileName)
        {
            // The name is made absolute against the target's project path before the existence
            // check and is stored in that absolute form.
            fileName = Path.Combine(targetInfo.ProjectPath, fileName);

            // The item is added only when the C# serialization encryption strategy reports the
            // script exists; otherwise nothing is written.
            if (encryptionStrategyFactory.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true).DoesScriptExist(fileName))
            {
                var otherContent = projectItemGroup.AddItem(@"OtherContent", fileName);
                otherContent.AddMetadata(@"FileName", Path.GetFileName(fileName));
                otherContent.AddMetadata(@"DependentUpon", applicationGeneratedParentDirName);
            }
        }

        public void AddFiles(string[] filePaths, string relativeSourceDirectory)
        {
            if (filePaths == null)
            {
                return;
            }

            foreach (string sourceFile in filePaths)
            {
                if (string.IsNullOrEmpty(sourceFile))
                {
                    continue;
                }
                // Duplicates are skipped before the path is recorded, so the first call that sees
                // a file decides how it is added.
                if ( directoriesAdded.Contains(sourceFile) )		
                {
                    continue;
                }
                
                // For example, relativeSourceDirectory "Images" and "C:\Proj\Images\a.png" give
                // the link "Images\a.png".
                string linkPath = Path.Combine(relativeSourceDirectory, Path.GetFileName(sourceFile));
                
                directoriesAdded.Add(sourceFile);

                // Extension match is case-insensitive. Code files are added as None items with
                // SubType Code only for Windows CE targets; on other targets they are marked seen
                // but not added.
                if (string.Compare(Path.GetExtension(sourceFile), BuildConstants.CODE_FILE_EXTENSION, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (target.Id == TargetPlatform.WindowsCE)
                        noneItemGroup.AddItem(@"None", sourceFile).AddMetadata(@"SubType", @"Code");
                 }
                else
                {
                    // Non-code files go into the other-content group with a link and are copied to
                    // the output folder when newer.
                    var item = otherContentItemGroup.AddItem(@"None", sourceFile);
                    item.AddMetadata(@"Link", linkPath);
                    item.AddMetadata(@"CopyToOutputDirectory", "PreserveNewest");
                }
            }
        }

        public void RecurseFiles(string[] folderPaths)
        {
            if (folderPaths == null)
            {
                return;
            }

            // Walks depth first: each folder's subfolders are processed before its own files.
            foreach (var folder in folderPaths)
            {
                if (directoriesExplored.Contains(folder))
                {
                    continue;
                }

                directoriesExplored.Add(folder);
                RecurseFiles(Directory.GetDirectories(folder));
                RecurseFilesInner(folder);
            }
        }

        private void RecurseFilesInner(string folder)
        {
            string[] files = Directory.GetFiles(folder);

            const int MagicSlashLength = 1;
            // Requires folder to lie strictly below ProjectPath with one separator between. For
            // ProjectPath "C:\Proj" (7 chars) and folder "C:\Proj\Images" (14), the length is
            // 14-7-1=6 and copying starts at index 8, giving "Images".
            var relativePathLength = folder.Length - ProjectPath.Length - MagicSlashLength;
            var relativePath = new char[relativePathLength];
            folder.CopyTo(ProjectPath.Length + MagicSlashLength, relativePath, 0, relativePathLength);

            var relativePathString = new string(relativePath);
            AddFiles(files, relativePathString);
        }

        public void AddRemoteAssemblyReferences(IEnumerable<IRemoteAssembly> remoteAssemblies)
        {
            foreach (var remoteAssembly in remoteAssemblies)
            {
                // Skipped references still count toward nothing; existing ones are matched by
                // exact include name.
                if (ReferenceIsNotWhiteListed(remoteAssembly) || ReferenceAlreadyPresent(remoteAssembly))
                {
                    continue;
                }

                var item = projectReferencesItemGroup.AddItem(referenceItemType, remoteAssembly.Name);

                if (ReferenceNeedsLocation(remoteAssembly))
                {
                    // The assembly location is written as HintPath metadata.
                    item.AddMetadata("HintPath", remoteAssembly.Location);
                }
            }
        }

        private bool ReferenceAlreadyPresent(IRemoteAssembly remoteAssembly)
        {
            // Matches evaluated items of the reference type whose unevaluated include equals the
            // assembly name, compared case-sensitively.
            return project.Items.Any(item => item.ItemType == BuildConstants.REFERENCE_ITEM_TYPE && item.UnevaluatedInclude == remoteAssembly.Name);
        }

        private bool ReferenceIsNotWhiteListed(IRemoteAssembly remoteAssembly)
        {
            // True only for a Compact Framework assembly named mscorlib, in any letter case, so
            // that reference is left out; all other assemblies pass.
            if (remoteAssembly.TargetsCompactFramework)
            {
                return string.Compare(remoteAssembly.Name, defaultAssemblyName, true) == 0;
            }
            return false;
        }

        private bool ReferenceNeedsLocation(IRemoteAssembly remoteAssembly)
        {
            // Decision order: GAC assemblies need no path; full-framework assemblies always need
            // one; Compact Framework ones need one only when strong-named and the target is
            // Windows CE.
            if (remoteAssembly.GlobalAssemblyCache)
            {
                return false;
            }

            if (!remoteAssembly.TargetsCompactFramework)
            {
                return true;
            }

            if (ReferenceIsStrongNamed(remoteAssembly))
            {
                return target.Id == TargetPlatform.WindowsCE;
            }
            return false;
        }

        private bool ReferenceIsStrongNamed(IRemoteAssembly remoteAssembly)
        {
            if (string.IsNullOrEmpty(remoteAssembly.Location))
            {
                return false;
            }
            // Reads the assembly's name from the file on disk; strong-named means its flags carry
            // a public key. A missing location counts as not strong-named.
            return ((AssemblyName.GetAssemblyName(remoteAssembly.Location).Flags & AssemblyNameFlags.PublicKey) == AssemblyNameFlags.PublicKey);
        }

        internal void AddReferencedAssemblies()
        {
            // Adds one Reference per assembly of the current project, keyed by file path, without
            // the duplicate or filter checks used for remote assemblies.
            foreach(var assemblyInfo in PeldevioProject.ReferencedAssemblies)
            {
                projectReferencesItemGroup.AddItem(@"Reference", assemblyInfo.FilePath).AddMetadata(@"SpecificVersion", assemblyInfo.FilePath);
            }
        }

        public void SetApplicationIconProperty(string applicationIconPath)
        {
            // The icon path is fixed; the caller's path is stored separately under
            // ApplicationRelativeLocation.
            project.SetProperty("ApplicationIcon", @"Properties\App.ico");
            project.SetProperty("ApplicationRelativeLocation", applicationIconPath);
            project.SetProperty("OutputPath", fileHelper.GetDirectoryPathWithoutTrailingSlash(targetInfo.OutputPath));
            project.SetProperty("StartupPath", fileHelper.GetDirectoryPathWithoutTrailingSlash(System.Windows.Forms.Application.StartupPath));
            
			// Invariant formatting writes "True" or "False".
			project.SetProperty("GCServerMode", (PeldevioProject.IsGcServerMode).ToString(CultureInfo.InvariantCulture));
			
			// The literals match HEADLESS_PROPERTY and DISPLAY_PROPERTY, and the property name
			// matches TARGET_PROPERTY.
			project.SetProperty("DisplayOrHeadless", PeldevioProject.IsHeadless ? "HEADLESS" : "DISPLAY");
            if (targetInfo.TerminalDescription.PlatformVersion == TargetPlatformVersion.Nt5)
			{
				// PlatformVersion is written only for Nt5 targets.
				project.SetProperty("PlatformVersion", targetInfo.TerminalDescription.PlatformVersion.ToString());
			}
			project.SetProperty("OutputArch", "AnyCPU");
		}

        public void SaveProject()
        {
            project.Save(outputProjectPath);

            // Must follow the save, since the manifest step reloads and rewrites the file just
            // written.
            AddManifest(outputProjectPath);
        }

        private void AddManifest(string projectFilePath)
        {
            // Only NtCurrent targets get the manifest step; for other targets the saved file is
            // left as is.
            if (targetInfo.TerminalDescription.PlatformVersion != TargetPlatformVersion.NtCurrent)
            {
                return;
            }

            var document = XDocument.Load(projectFilePath);
            // Takes the first Target child of the root element found by that name; when there is
            // none, the file is not saved a second time.
            var targetsElement = document.Root.Element("Target");
            if (targetsElement != null)
            {
                // Marks the existing target to run before Build and to stop the build if it fails.
                targetsElement.SetAttributeValue("BeforeTargets", "Build");
                targetsElement.SetAttributeValue("ContinueOnError", "false");

                // The new Target runs the mt command in an Exec task after Build, marked to
                // continue on error, so a failing manifest step does not stop the build.
                XElement taskElement = new XElement(targetsElement.Name);
                taskElement.SetAttributeValue("Name", "EmbedManifest");
                taskElement.SetAttributeValue("AfterTargets", "Build");
                // The Exec element and new target reuse the found element's namespace, so they
                // match the project's XML namespace.
                XElement execElement = new XElement(targetsElement.Name.Namespace + "Exec");
                execElement.SetAttributeValue("Command", "mt -manifest \"$(ProjectDir)Manifest.xml\" -inputresource:$(TargetPath);#1 -outputresource:$(TargetPath);#1");
                execElement.SetAttributeValue("ContinueOnError", "true");
                taskElement.Add(execElement);

                targetsElement.AddAfterSelf(taskElement);

                document.Save(projectFilePath);
            }
        }

        private void CreateConfigurationPropertyElements()
        {
            var configurationPropertyGroup = projectRootElement.AddPropertyGroup();
            configurationPropertyGroup.AddProperty("Configuration", "Release");
        }

        private static string ProjectPath
        {
            get
            {
                // When the target service is missing, the last cached value is returned, which is
                // null if it was never set.
                ITargetService targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                if (targetService != null)
                {
                    projectPath = targetService.CurrentTargetInfo.ProjectPath;
                }

                return projectPath;
            }
        }

        private IProject PeldevioProject
        {
            get
            {
                // Resolved from the project manager on first use and reused afterward.
                if (peldevioProject == null)
                {
                    var projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
                    peldevioProject = projectManager.Project;
                }

                return peldevioProject;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposing the collection frees the loaded project, so the instance should not be
            // used afterward.
            if (projectCollection != null)
            {
                projectCollection.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The explicit interface member and the public Dispose both forward to Dispose(true).
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
    }
}
