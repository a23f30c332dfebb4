/*
 * Finds compilation files in the current target's project directory that no project item accounts
 * for, and reports each one as a compiler error. Validate flattens the project item tree with
 * GetProjectItems. It then builds the set of expected file names from two sources: compile units
 * that have script text, and screen designer items. Finally it subtracts these expected names from
 * the directory listing, using a case-insensitive comparison. Any leftover file is written to the
 * output window and the error list, and validation fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Core.Api.GlobalReference;
using Core.Api.ProjectTarget;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.IO;
using Core.Utilities.Assertion;
using Transfer.Project;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    /// <summary>
    /// Exported through MEF as an IProjectValidator, so it runs alongside the other project
    /// validators.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    internal sealed class RedundantCompilationFileValidator : ProjectValidatorBase
    {
        private readonly ILazy<IProjectManager> _projectManager;
        private readonly ILazy<ITargetService> _targetService;
        private readonly IDirectoryWrapper _directoryWrapper;

        /// <summary>
        /// Resolves every dependency lazily from ServiceContainerCF and uses the real file system
        /// wrapper; the other constructor lets callers supply substitutes.
        /// </summary>
        public RedundantCompilationFileValidator()
            : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(), ServiceContainerCF.GetServiceLazy<IErrorListService>()
                  , ServiceContainerCF.GetServiceLazy<IOutputWindowService>(), ServiceContainerCF.GetServiceLazy<IProjectManager>()
                  , ServiceContainerCF.GetServiceLazy<ITargetService>(), new DirectoryWrapper())
        {
        }

        /// <summary>
        /// Only the first three services go to the base class; the rest are kept here for project
        /// lookup, target paths and directory listing.
        /// </summary>
        public RedundantCompilationFileValidator(ILazy<IGlobalReferenceService> globalReferenceService, ILazy<IErrorListService> errorListService
            , ILazy<IOutputWindowService> outputWindowService, ILazy<IProjectManager> projectManager, ILazy<ITargetService> targetService, IDirectoryWrapper directoryWrapper)
            : base(globalReferenceService, errorListService, outputWindowService)
        {
            Assert.IsNotNull(globalReferenceService, "Object cannot be null");
            Assert.IsNotNull(errorListService, "Object cannot be null");
            Assert.IsNotNull(outputWindowService, "Object cannot be null");
            Assert.IsNotNull(projectManager, "Object cannot be null");
            Assert.IsNotNull(targetService, "Object cannot be null");
            Assert.IsNotNull(directoryWrapper, "Object cannot be null");

            _projectManager = projectManager;
            _targetService = targetService;
            _directoryWrapper = directoryWrapper;
        }

        /// <summary>
        /// Example: if the directory holds Main and Old files with the compilation-unit extension,
        /// and only Main belongs to a compile unit with non-empty script, Old is reported and false
        /// is returned.
        /// </summary>
        public override bool Validate()
        {
            var projectItems = GetProjectItems(_projectManager.Value.Project.ProjectItems);

            IEnumerable<string> compilationFileNames;
            IEnumerable<string> compileProjectItemNames;
            IEnumerable<string> redundantCompilationFileNames;

            compilationFileNames = GetCompilationFileNames(projectItems);
            compileProjectItemNames = GetCompileProjectItemNames(projectItems);
            // Except ignores case, so main.x matches a project name of Main.x; it also yields each
            // leftover name only once.
            redundantCompilationFileNames = GetCompilationFilesPresentInProject().Except(compilationFileNames.Union(compileProjectItemNames), StringComparer.OrdinalIgnoreCase);

            if (redundantCompilationFileNames.Any())
            {
                foreach (var redundantCompilationFileName in redundantCompilationFileNames)
                {
                    // The message shows the full path by joining the target's project path with
                    // the bare file name.
                    var message = string.Format(TextsIde.RedundantCompilationFilesDetected, Path.Combine(_targetService.Value.CurrentTargetInfo.ProjectPath, redundantCompilationFileName));

                    WriteMessageToOutputWindow(message);
                    ErrorListService.AddNewCompilerError(message, false);
                }

                // Fails only after every redundant file has been reported, not at the first one.
                return false;
            }

            return true;
        }

        private IEnumerable<string> GetCompilationFilesPresentInProject()
        {
            var files = _directoryWrapper.GetFiles(_targetService.Value.CurrentTargetInfo.ProjectPath);

            // EndsWith is ordinal, so an extension in different letter case is not picked up;
            // GetFileName strips the folder so results compare with project item names.
            return files.Where(file => file.EndsWith(JavaScriptExtensions.CompilationUnitExtension, StringComparison.Ordinal) || file.EndsWith(PythonCommon.PythonCodeExtension, StringComparison.Ordinal)).Select(Path.GetFileName);
        }

        private IEnumerable<string> GetCompilationFileNames(IEnumerable<IProjectItem> projectItems)
        {
            // A compile unit whose ScriptText is empty contributes no name, so its file on disk is
            // reported as redundant; the cast expects every ICompileUnit here to be an
            // IScriptOwner.
            return projectItems.Where(projectItem => (projectItem is ICompileUnit && ((IScriptOwner)projectItem).ScriptText != string.Empty)).Select(projectItem => ((IScriptOwner)projectItem).ScriptFile);
        }

        private IEnumerable<string> GetCompileProjectItemNames(IEnumerable<IProjectItem> projectItems)
        {
            // Maps each screen designer file to its expected compilation file by replacing its own
            // extension text with the compilation-unit extension.
            return projectItems.Where(projectItem => projectItem is IScreenDesignerProjectItem).Select(projectItem => ((IScreenDesignerProjectItem)projectItem).Filename.Replace(projectItem.FileExtension, JavaScriptExtensions.CompilationUnitExtension));
        }

        /// <summary>
        /// Walks the tree depth-first, adding files and recursing into folders and projects; other
        /// item types are skipped, and a null array gives an empty list.
        /// </summary>
        private IEnumerable<IProjectItem> GetProjectItems(IProjectItem[] projectItems)
        {
            List<IProjectItem> returnedProjectItems = new List<IProjectItem>();
            if (projectItems != null)
            {
                foreach (IProjectItem projectItem in projectItems)
                {                
                    switch (projectItem.ItemType)
                    {
                        case ProjectItemType.File:
                            returnedProjectItems.Add(projectItem);
                            break;

                        case ProjectItemType.Folder:
                        case ProjectItemType.Project:
                            returnedProjectItems.AddRange(GetProjectItems(projectItem.ProjectItems));
                            break;
                    }
                }
            }

            return returnedProjectItems;
        }
    }
}
