/*
 * Decides whether a file should be left out by running a fixed, ordered chain of checks in which
 * the first decisive check wins. Inputs are five XML-backed name lists, the current build target,
 * the project tree, cross-referenced objects, project assembly references and any tools that
 * implement IAdditionalStorage. A few suffixes and names are always kept, and files under a
 * packaged RuntimeOutput folder are always dropped. For a Windows target, only the general list
 * and the PC list apply. Other targets continue through the common, CE6, additional-storage and
 * optional checks. Each reader and service is fetched on first use and cached in its field.
 */
namespace Peldevio.ApplicationFramework.Tools.FileBlacklist
{
    using System;
    using System.IO;
    using System.Linq;
    using Common.CrossReference;
    using Common.Utilities;
    using Core.Api.Application;
    using Core.Api.Platform;
    using Core.Api.ProjectOutput;
    using Core.Api.ProjectTarget;
    using Core.Api.Service;
    using Core.Api.Tools;
    using Interfaces;

    public class FileBlacklistService : IFileBlacklistService
    {
        /// <summary>
        /// These similar constant names point to different lists. Blacklist.xml feeds
        /// BlacklistReader, which is checked for every target. CommonFilename feeds
        /// CommonListReader, which is checked only for targets other than Windows.
        /// </summary>
        private const string CommonFileName = "Blacklist.xml";
        private const string OptionalFilename = "BlacklistOptionalFiles.xml";
        private const string CommonFilename = "BlacklistCommonFiles.xml";
        private const string Ce6Filename = "BlacklistCE6.xml";
        private const string PcFilename = "BlacklistPC.xml";

        private BlacklistXmlReader blacklistReader;
        private BlacklistXmlReader commonListReader;
        private BlacklistXmlReader optionalListReader;
        private BlacklistXmlReader ce6ListReader;
        private BlacklistXmlReader pcListReader;
        private ITargetService targetService;
        private IFileLocationService fileLocationService;
        private INameService nameService;

        private INameService NameService
        {
            get
            {
                if (this.nameService == null)
                {
                    this.nameService = ServiceContainerCF.GetService<INameService>();
                }

                return this.nameService;
            }
        }

        /// <summary>
        /// Each reader property builds its reader from one file name and calls LoadList only on
        /// first access. Later calls reuse the same loaded instance for the lifetime of this
        /// service.
        /// </summary>
        private BlacklistXmlReader CommonListReader
        {
            get
            {
                if (this.commonListReader == null)
                {
                    this.commonListReader = new BlacklistXmlReader(CommonFilename);
                    this.commonListReader.LoadList();
                }

                return this.commonListReader;
            }
        }

        private BlacklistXmlReader Ce6ListReader
        {
            get
            {
                if (this.ce6ListReader == null)
                {
                    this.ce6ListReader = new BlacklistXmlReader(Ce6Filename);
                    this.ce6ListReader.LoadList();
                }

                return this.ce6ListReader;
            }
        }

        private BlacklistXmlReader PcListReader
        {
            get
            {
                if (this.pcListReader == null)
                {
                    this.pcListReader = new BlacklistXmlReader(PcFilename);
                    this.pcListReader.LoadList();
                }

                return this.pcListReader;
            }
        }

        private BlacklistXmlReader OptionalListReader
        {
            get
            {
                if (this.optionalListReader == null)
                {
                    this.optionalListReader = new BlacklistXmlReader(OptionalFilename);
                    this.optionalListReader.LoadList();
                }

                return this.optionalListReader;
            }
        }

        private BlacklistXmlReader BlacklistReader
        {
            get
            {
                if (this.blacklistReader == null)
                {
                    this.blacklistReader = new BlacklistXmlReader(CommonFileName);
                    this.blacklistReader.LoadList();
                }

                return this.blacklistReader;
            }
        }

        private IFileLocationService FileLocationService
        {
            get
            {
                if (this.fileLocationService == null)
                {
                    this.fileLocationService = ServiceContainerCF.GetService<IFileLocationService>();
                }

                return this.fileLocationService;
            }
        }

        private ITargetService TargetService
        {
            get
            {
                if (this.targetService == null)
                {
                    this.targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                }

                return this.targetService;
            }
        }

        /// <summary>
        /// The explicit interface member forwards to the protected virtual method, so a subclass
        /// can change the decision while callers still go through IFileBlacklistService.
        /// </summary>
        bool IFileBlacklistService.IgnoreFile(string filePath)
        {
            return this.IgnoreFile(filePath);
        }

        protected virtual bool IgnoreFile(string filePath)
        {
            // The name is lower-cased so that list lookups and IsRuntimeDependency compare against
            // lowercase text. Path.GetExtension keeps the leading dot, so "Foo.DLL" is checked as
            // ".dll".
            var fileName = Path.GetFileName(filePath).ToLowerInvariant();

            // These keep-checks run first, so no listed name or extension can drop schema.xml,
            // *.asmx.cs or *.cd.cs files, even if ".cs" were on an extension list.
            if (IsSchemaFile(fileName))
            {
                return false;
            }

            if (IsWebServiceCodeFile(filePath))
            {
                return false;
            }

            if (IsClassDiagramCodeFile(filePath))
            {
                return false;
            }

            if (this.IsInProjectRuntimeOutput(filePath))
            {
                return true;
            }

            // The general list applies to every target and matches either the whole lowercase file
            // name or its extension.
            if (this.BlacklistReader.IgnoreFiles.Contains(fileName)
                || this.BlacklistReader.IgnoreExtensions.Contains(Path.GetExtension(fileName)))
            {
                return true;
            }

            if (this.TargetService.CurrentTarget.Id == TargetPlatform.Windows)
            {
                if (this.PcListReader.IgnoreFiles.Contains(fileName))
                {
                    return true;
                }
            }

            // For a Windows target the decision ends here. The common, CE6, additional-storage and
            // optional checks below are reached only for other targets.
            if (this.TargetService.CurrentTarget.Id == TargetPlatform.Windows)
            {
                return false;
            }

            if (this.CommonListReader.IgnoreFiles.Contains(fileName)
                || this.CommonListReader.IgnoreExtensions.Contains(Path.GetExtension(fileName)))
            {
                return true;
            }

            if (this.TargetService.CurrentTarget.PlatformVersion == TargetPlatformVersion.CE6)
            {
                if (this.Ce6ListReader.IgnoreFiles.Contains(fileName))
                {
                    return true;
                }
            }

            // Files that any additional-storage tool lists as ignorable are dropped before the
            // optional list is consulted.
            if (this.IsIgnoredByAdditionalStorage(filePath))
            {
                return true;
            }

            // A name that is not on the optional list is kept. A name that is on it is dropped
            // only if no project item, cross-referenced object, project assembly reference or
            // additional-storage reference needs it.
            if (!this.OptionalListReader.IgnoreFiles.Contains(fileName))
            {
                return false;
            }

            if (this.IsRequiredByProject(fileName))
            {
                return false;
            }

            if (this.IsReferencedByAdditionalStorage(fileName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The suffix must be strictly shorter than the file name and match without regard to case.
        /// For example, "Service1.asmx.cs" (16 characters) matches ".asmx.cs" (8), but a file named
        /// exactly ".asmx.cs" does not.
        /// </summary>
        private static bool IsIgnorableFileLastOrDefault(string path, string lastOrDefault)
        {
            var x = Path.GetFileName(path);
            return x.Length > lastOrDefault.Length && x.EndsWith(lastOrDefault, StringComparison.OrdinalIgnoreCase);
        }

        private bool IsInProjectRuntimeOutput(string filePath)
        {
            var solutionName = this.NameService.GetProjectName();

            // This requires a project name and an immediate parent directory whose full path
            // contains "RuntimeOutput". The substring test is case-sensitive.
            if (string.IsNullOrEmpty(solutionName)
                || !Directory.GetParent(filePath).FullName.Contains("RuntimeOutput"))
            {
                return false;
            }

            string parent = filePath;

            // The loop climbs ancestors while the path still contains the substring. At each
            // ancestor named exactly "RuntimeOutput", it looks for "<project>.Package.xml" beside
            // that folder. For example, with project App and the path
            // C:\Work\App\RuntimeOutput\bin\a.dll, it steps to bin and then to RuntimeOutput, and
            // returns true if C:\Work\App holds App.Package.xml.
            while (parent.Contains("RuntimeOutput"))
            {
                parent = Directory.GetParent(parent).FullName;

                if (Path.GetFileName(parent).Equals("RuntimeOutput"))
                {
                    if (Directory.GetParent(parent).GetFiles(string.Concat(solutionName, ".Package.xml")).Any())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This asks the file location service which file paths the given type references, then
        /// compares each lower-cased file name with the already lower-cased fileName.
        /// </summary>
        private bool IsRuntimeDependency(string fileName, Type type)
        {
            var referenced = this.FileLocationService.GetReferencedFilePaths(type);

            foreach (var reference in referenced)
            {
                if (Path.GetFileName(reference).ToLower() == fileName)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsRequiredByCrossReferencedObject(string fileName)
        {
            var objectCrossReferenceQueryService = ServiceContainerCF.GetServiceSafe<ICrossReferenceQueryService>();
            // Each cross-reference item's TargetType string is resolved with Type.GetType before
            // its referenced files are checked.
            foreach (var objectCrossReferenceItem in objectCrossReferenceQueryService.GetObjects())
            {
                if (this.IsRuntimeDependency(fileName, Type.GetType(objectCrossReferenceItem.TargetType)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This walks the project tree recursively. Items without a contained object are searched
        /// into their children. Items with a contained object are tested through that object's
        /// runtime type, and their children are not visited.
        /// </summary>
        private bool IsRequiredByProjectItem(string fileName, IProjectItem parent)
        {
            if (parent == null)
            {
                return false;
            }

            var children = parent.ProjectItems;
            foreach (var child in children)
            {
                // Designer items that support unloading are skipped entirely, so neither they nor
                // their children can mark a file as required.
                if (child is IDesignerProjectItem && child.SupportsUnloading)
                {
                    continue;
                }

                if (child.ContainedObject == null
                    && this.IsRequiredByProjectItem(fileName, child))
                {
                    return true;
                }

                if (child.ContainedObject != null
                    && this.IsRuntimeDependency(fileName, child.ContainedObject.GetType()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The checks run in this order: project tree, cross-referenced objects, then project
        /// assembly references. The first one that finds the file ends the search.
        /// </summary>
        private bool IsRequiredByProject(string fileName)
        {
            var projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
            if (this.IsRequiredByProjectItem(fileName, projectManager.Project))
            {
                return true;
            }

            if (this.IsRequiredByCrossReferencedObject(fileName))
            {
                return true;
            }

            return this.IsProjectReferencedAssembly(fileName);
        }

        private bool IsReferencedByAdditionalStorage(string fileName)
        {
            var toolService = ServiceContainerCF.GetService<ITargetService>();
            if (toolService == null)
            {
                return false;
            }

            var target = toolService.CurrentTarget;
            // This gathers the referenced assemblies from every IAdditionalStorage tool for the
            // current target id.
            var referencedAssemblies = from storage in ServiceContainerCF.GetService<IToolManagerIde>().Tools.OfType<IAdditionalStorage>()
                     from reference in
                         storage.GetReferencedAssemblies(target.Id)
                     select reference;
            return referencedAssemblies.Any(referencedAssembly =>
            {
                // Only the last backslash-separated segment is compared, lower-cased. For example,
                // "lib\\Foo.Bar.dll" becomes "foo.bar.dll". Empty segments never match.
                var assemblyName = referencedAssembly.Split('\\').LastOrDefault();
                return !string.IsNullOrEmpty(assemblyName) && assemblyName.ToLower().Equals(fileName);
            });
        }

        private bool IsProjectReferencedAssembly(string fileName)
        {
            var projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
            var currentProject = projectManager?.Project;
            // Both sides are lower-cased and trimmed before comparison. A missing project manager,
            // project or reference list makes the result false through the null-conditional chain.
            return currentProject?.ReferencedAssemblies?.FirstOrDefault(x => x.Filename.ToLowerInvariant().Trim().Equals(fileName.ToLowerInvariant().Trim())) != null;
        }

        private bool IsIgnoredByAdditionalStorage(string filePath)
        {
            var  toolManagerIde = ServiceContainerCF.GetServiceSafe<IToolManagerIde>();
            if (toolManagerIde == null)
            {
                return false;
            }

            var toolService = ServiceContainerCF.GetServiceSafe<ITargetService>();
            if (toolService == null)
            {
                return false;
            }

            foreach (var storage in toolManagerIde.Tools)
            {
                if (!(storage is IAdditionalStorage additionalStorage))
                {
                    continue;
                }

                // Each storage tool is asked for ignorable files under the current target's
                // project path and target id.
                var foundFiles = additionalStorage.GetFilesToIgnore(toolService.CurrentTargetInfo.ProjectPath,
                    toolService.CurrentTarget.Id);
                foreach (var foundFile in foundFiles)
                {
                    // Unlike the other checks, this compares the original-case file names exactly,
                    // so a difference in case alone does not match.
                    if (Path.GetFileName(filePath) == Path.GetFileName(foundFile))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsWebServiceCodeFile(string filePath)
        {
            return IsIgnorableFileLastOrDefault(filePath, ".asmx.cs");
        }

        private bool IsClassDiagramCodeFile(string filePath)
        {
            return IsIgnorableFileLastOrDefault(filePath, ".cd.cs");
        }

        /// <summary>
        /// Callers pass the bare file name here. Because the comparison ignores case, "Schema.XML"
        /// also counts as the schema file.
        /// </summary>
        private bool IsSchemaFile(string filePath)
        {
            return string.Compare("schema.xml", filePath, true) == 0;
        }
    }
}
