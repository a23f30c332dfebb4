/*
 * Runs a whole project merge in a fixed order. It validates the projects, tags the extension
 * project file with an extension GUID and prepares the output folder. It then runs the independent
 * mergers, folds in the files of the template project and runs the mergers that read the result
 * built so far. Finally it drops merged entries whose files do not exist, persists the rest and
 * clears the temporary folder. Every step appends to one shared MergeResult, so later mergers and
 * the persister see what earlier steps produced. Collaborators arrive through the MEF importing
 * constructor.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.PostMergeActions;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge
{
    [Export(typeof(IProjectMerger))]
    public class ProjectMerger : IProjectMerger
    {
        #region Private Fields
        private readonly IFileLoader _fileLoader;
        private readonly IFilePersister _filePersister;
        private readonly IDirectoryService _directoryService;
        private readonly IXmlExtensionIdentifier _xmlExtensionIdentifier;
        private readonly IFileInfoFactory _fileInfoFactory;
        private readonly IPreMergeValidator _preMergeValidator;  
        /// <summary>
        /// _mergers run first and see only the merge inputs. _dependentMergers run later and also
        /// receive the accumulated result.
        /// </summary>
        private readonly IEnumerable<IMerger> _mergers;
        private readonly IEnumerable<IResultDependentMerger> _dependentMergers;
        #endregion

        #region Constructor
        [ImportingConstructor]
        public ProjectMerger(IMergersProvider mergersProvider,
                             IFileLoader fileLoader,
                             IFilePersister filePersister,
                             IDirectoryService directoryService,
                             IXmlExtensionIdentifierProvider xmlExtensionIdentifierProvider,
                             IFileInfoFactory fileInfoFactory,
                             IPreMergeValidator preMergeValidator)
        {
            _fileLoader = fileLoader;
            _filePersister = filePersister;
            _directoryService = directoryService;
            // The identifier is fetched once here and reused for every merge this instance
            // performs.
            _xmlExtensionIdentifier = xmlExtensionIdentifierProvider.GetExtensionIdentifier();
            _fileInfoFactory = fileInfoFactory;
            _dependentMergers = mergersProvider.GetResultMergers();
            _mergers = mergersProvider.GetParallelMergers();
            _preMergeValidator = preMergeValidator;
        }
        #endregion

        #region Private Properties
        private IEnumerable<IMerger> ParallelMergers => _mergers;
        private IEnumerable<IResultDependentMerger> ResultDependentMergers => _dependentMergers;
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns early with only the validation outcome whenever validation reports anything
        /// other than None. A warning alone therefore also stops the merge, though its message is
        /// still recorded in the result.
        /// </summary>
        public MergeResult PerformProjectMerge(MergeProjectsInfo mergeProjectsInfo)
        {
            var result = new MergeResult();
            var validationStatus = ValidateProjects(mergeProjectsInfo, result);
            result.Result.ValidationStatus = validationStatus;
            if (validationStatus != ValidationStatus.None)
            {
                return result;
            }

            // Runs before the output folder is touched. The Single call below throws when the
            // extension folder holds zero or several project files, so nothing is written in that
            // case.
            SetExtensionGuidOnProjectFile(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath);
            // Clears the folder even right after creating it, so a new folder and an existing one
            // go through the same path.
            CreateOrClearOutputFolder(mergeProjectsInfo.OutputFolderPath);
            ExecuteMergers(mergeProjectsInfo, result);
            // Template files are aggregated after the mergers' outputs. How AggregateMergeResult
            // treats entries already present therefore decides which version of a file is kept.
            AggregateTemplateMergeResult(result, mergeProjectsInfo);
            // Must follow the template aggregation, because dependent mergers read the result and
            // so see both the merger outputs and the template files.
            ExecuteDependentMergers(mergeProjectsInfo, result);
            // Runs after every merger so that the filter sees the final list just before it is
            // persisted.
            WithDependentMergersCheckIfProjectResultSettingsFilesLoaded(result);
            PersistResultSettingsFiles(mergeProjectsInfo, result);
            CleanupTemporaryFiles(mergeProjectsInfo.TemporaryWorkingFolder);
            return result;
        }

        /// <summary>
        /// Only DirectoryNotFoundException is swallowed, so a merge that never created tmp still
        /// returns its result. Other IO errors reach the caller after persisting has already
        /// happened.
        /// </summary>
        private void CleanupTemporaryFiles(string temporaryWorkingFolder)
        {
            try
            {
                _directoryService.ClearDirectory(temporaryWorkingFolder);
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                return;
            }
        }

        private void PersistResultSettingsFiles(MergeProjectsInfo mergeProjectInfo, MergeResult mergeResult)
        {
            _filePersister.PersistFileInfos(mergeProjectInfo, mergeResult.MergedFiles);
        }

        /// <summary>
        /// Treats the whole template project folder as one more merger result and folds it into the
        /// shared result.
        /// </summary>
        private void AggregateTemplateMergeResult(MergeResult mergeResult, MergeProjectsInfo mergeProjectInfo)
        {
            var templateMergeResult = _fileLoader.LoadAllFilesAndDirectories(mergeProjectInfo.TemplateInfo.ProjectFolderPath);

            mergeResult.AggregateMergeResult(templateMergeResult, mergeProjectInfo);
        }

        /// <summary>
        /// Mergers run one after another in provider order, and each output is folded into parent
        /// right away. The Stopwatch scope times both the run and the aggregation under the
        /// merger's type name.
        /// </summary>
        private void ExecuteMergers(MergeProjectsInfo mergeProjectsInfo, MergeResult parent)
        {
            foreach (var merger in ParallelMergers)
            {
                using (new Stopwatch("Executing Merger " + merger.GetType().Name))
                {
                    var mergerResult = merger.Execute(mergeProjectsInfo);

                    parent.AggregateMergeResult(mergerResult, mergeProjectsInfo);
                }
            }
        }

        /// <summary>
        /// The same result object is passed in and aggregated into, so each dependent merger sees
        /// the output of the ones before it.
        /// </summary>
        private void ExecuteDependentMergers(MergeProjectsInfo mergeProjectsInfo, MergeResult templateMergeResult)
        {
            foreach (var dependentMerger in ResultDependentMergers)
            {
                var mergerResult = dependentMerger.Execute(mergeProjectsInfo, templateMergeResult);

                templateMergeResult.AggregateMergeResult(mergerResult, mergeProjectsInfo);
            }
        }

        private void CreateOrClearOutputFolder(string outputFolderPath)
        {
            var directoryExists = _directoryService.DirectoryExists(outputFolderPath);

            if (directoryExists == false)
            {
                _directoryService.CreateDirectory(outputFolderPath);
            }

            _directoryService.ClearDirectory(outputFolderPath);
        }

        private void WithDependentMergersCheckIfProjectResultSettingsFilesLoaded(MergeResult mergeResult)
        {
            // Replaces the list with a new one holding only entries whose Path exists on disk. For
            // example, three merged entries with one file missing leave two to persist.
            mergeResult.MergedFiles = mergeResult.MergedFiles.Where(IsFileInfoExisting).ToList();
        }

        private ValidationStatus ValidateProjects(MergeProjectsInfo mergeProjectsInfo, MergeResult result)
        {
            var validationStatus = _preMergeValidator.ValidateAll(mergeProjectsInfo, out var validationMessage);
            // Tests only the Warning bit, so a status that combines Warning with other flags still
            // records its message.
            if ((validationStatus & ValidationStatus.Warning) == ValidationStatus.Warning)
            {
                result.AddMergeResultStatus(MergeResultStatusSeverity.Warning, validationMessage);
            }

            return validationStatus;
        }

        private void SetExtensionGuidOnProjectFile(string projectPath)
        {
            // Searches with "*" followed by the project file extension. Single throws unless
            // exactly one file matches.
            var targetFile = _directoryService.GetFiles(projectPath, "*" + FileInfo.ProjectFileExtension).Single();

            _xmlExtensionIdentifier.SetExtensionGuid(_fileInfoFactory.CreateFileInfo<XmlFileInfo>(targetFile));
        }

        private bool IsFileInfoExisting(FileInfo fileInfo)
        {
            return _directoryService.FileExists(fileInfo.Path);
        }
        #endregion
    }
}
