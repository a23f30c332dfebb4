/*
 * Checks a template project and an extension project before they are merged, and reports the
 * result as ValidationStatus flags plus a text of messages. ValidateAll runs three checks in order
 * over one shared StringBuilder: the language dictionaries of both folders, the project versions,
 * and designers that appear in both projects. A later check is skipped once an earlier one has set
 * VersionOrPathMissmatch or ConflictingDictionary, so the designer check runs only after the
 * version check has found both project files. Folders and files are reached only through the
 * injected directory service and file info factory.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    [Export(typeof(IPreMergeValidator))]
    partial class PreMergeValidator : IPreMergeValidator
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(PreMergeValidator));
        private readonly IProjectFileExtractor _projectFileExtractor;
        private readonly IDirectoryService _directoryService;
        private readonly IFileInfoFactory _fileInfoFactory;
        /// <summary>
        /// Read only through Value in ValidateProjectVersions, and only after the two project
        /// versions have been found to differ.
        /// </summary>
        private readonly ILazy<IBrandService> _brandService;

        /// <summary>
        /// Used by MEF composition; it takes the brand service from the service container, while
        /// the other constructor lets a caller supply it directly.
        /// </summary>
        [ImportingConstructor]
        public PreMergeValidator(IProjectFileExtractor projectFileExtractor, IDirectoryService directoryService, IFileInfoFactory fileInfoFactory) : this(projectFileExtractor, directoryService, fileInfoFactory, ServiceContainerCF.GetServiceLazy<IBrandService>())
        {
        }

        public PreMergeValidator(IProjectFileExtractor projectFileExtractor, IDirectoryService directoryService, IFileInfoFactory fileInfoFactory, ILazy<IBrandService> brandService)
        {
            _projectFileExtractor = projectFileExtractor;
            _directoryService = directoryService;
            _fileInfoFactory = fileInfoFactory;
            _brandService = brandService;
        }

        /// <summary>
        /// The mask is tested before each later check: ConflictingDictionary from the dictionary
        /// check skips both other checks, and a version failure skips the designer check. Messages
        /// from every check that ran end up in details, one per line, and details is empty when
        /// nothing was reported.
        /// </summary>
        ValidationStatus IPreMergeValidator.ValidateAll(MergeProjectsInfo mergeProjectsInfo, out string details)
        {
            var messages = new StringBuilder();
            var status = ValidateDictionaryConflicts(mergeProjectsInfo, messages);
            if ((status & (ValidationStatus.VersionOrPathMissmatch | ValidationStatus.ConflictingDictionary)) == 0)
            {
                status |= ValidateProjectVersions(mergeProjectsInfo, messages);
            }
            if ((status & (ValidationStatus.VersionOrPathMissmatch | ValidationStatus.ConflictingDictionary)) == 0)
            {
                status |= ValidateConflictingItem(mergeProjectsInfo, messages);
            }
            details = messages.ToString();
            return status;
        }

        /// <summary>
        /// The language dictionaries of both projects (the files the multi-language serializer names)
        /// must hold each text once: the merge loads them as key/value dictionaries, and a text listed
        /// twice in one file is reported here as a conflicting dictionary, which stops the merge.
        /// </summary>
        private ValidationStatus ValidateDictionaryConflicts(MergeProjectsInfo mergeProjectsInfo, StringBuilder messages)
        {
            var status = ValidationStatus.Passed;
            foreach (var projectPath in new[] { mergeProjectsInfo.TemplateInfo.ProjectFolderPath, mergeProjectsInfo.ExtensionInfo.ProjectFolderPath })
            {
                // A missing folder adds neither a flag nor a message here.
                if (!_directoryService.DirectoryExists(projectPath))
                {
                    continue;
                }
                var fileNames = new[] { MultiLanguageSerializer.GetFileNameFormat<DesignerResourceItem>(), MultiLanguageSerializer.GetFileNameFormat<TextIDResourceItem>(), MultiLanguageSerializer.GetFileNameFormat<ResourceItem>() };
                // The placeholder of each file name format is filled with "*", turning it into a
                // search pattern that matches the file for any value of that placeholder.
                foreach (var file in fileNames.SelectMany(name => _directoryService.GetAllFiles(projectPath, String.Format(name, "*"))))
                {
                    try
                    {
                        _fileInfoFactory.CreateFileInfo<LanguageFileInfo>(file).LoadCsvDocument();
                    }
                    catch (ArgumentException)
                    {
                        // Each failing file adds its own message, so a folder with two broken
                        // dictionaries reports two lines; exception types other than
                        // ArgumentException pass through to the caller.
                        status |= ValidationStatus.ConflictingDictionary;
                        messages.AppendLine(String.Format(ProjectMergeTextsIde.MergeLng_Conflict_In_MultiLanguage, file));
                    }
                }
            }
            return status;
        }

        private XmlFileInfo GetProjectFile(string projectPath)
        {
            // Single throws InvalidOperationException when the folder holds no project file or
            // more than one; ValidateProjectVersions catches it, ValidateConflictingItem does not.
            var file = _directoryService.GetFiles(projectPath, "*" + FileInfo.ProjectFileExtension).Single();
            return _fileInfoFactory.CreateFileInfo<XmlFileInfo>(file);
        }

        private ValidationStatus ValidateProjectVersions(MergeProjectsInfo mergeProjectsInfo, StringBuilder messages)
        {
            XmlFileInfo templateFile;
            XmlFileInfo extensionFile;
            string extensionVersion;
            try
            {
                templateFile = GetProjectFile(mergeProjectsInfo.TemplateInfo.ProjectFolderPath);
                extensionFile = GetProjectFile(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath);

                if (!_directoryService.FileExists(templateFile.Path) || !_directoryService.FileExists(extensionFile.Path))
                {
                    messages.AppendLine(ProjectMergeTextsIde.UnableToFindProjectFiles);
                    return ValidationStatus.VersionOrPathMissmatch;
                }

                // The two version strings must match exactly, so "1.0" and "1.00" count as
                // different.
                extensionVersion = _projectFileExtractor.ExtractProjectVersion(templateFile);
                var templatevVersion = _projectFileExtractor.ExtractProjectVersion(extensionFile);

                var isVersionMismatch = !extensionVersion.Equals(templatevVersion);
                Logger.Info("Template project " + extensionVersion + " and extension project " + templatevVersion + " loaded");

                if (!isVersionMismatch)
                {
                    return ValidationStatus.Passed;
                }

                // When the versions differ and the version read from templateFile equals the
                // current build, ConflictingDictionary is returned with only a log line and no
                // message, which still stops the designer check in ValidateAll; any other
                // difference adds the mismatch message.
                var brandedVersion = _brandService.Value.Build;

                if (extensionVersion == brandedVersion)
                {
                    Logger.Info("Extension project " + templatevVersion + " differs from template project " + extensionVersion + " on current build");
                    return ValidationStatus.ConflictingDictionary;
                }

                messages.AppendLine(String.Format(ProjectMergeTextsIde.ProjectVersionMissmatchOn_0_and_1_Format, extensionVersion, templatevVersion));
                return ValidationStatus.VersionOrPathMissmatch;
            }
            catch (InvalidOperationException)
            {
                // Reached when GetProjectFile finds zero or several project files in either
                // folder, and reported the same way as missing files.
                messages.AppendLine(ProjectMergeTextsIde.UnableToFindProjectFiles);
                return ValidationStatus.VersionOrPathMissmatch;
            }
        }

        private ValidationStatus ValidateConflictingItem(MergeProjectsInfo mergeProjectsInfo, StringBuilder messages)
        {
            var status = ValidationStatus.Passed;
            // GetProjectFile can throw here without a handler, but ValidateAll calls this method
            // only after the version check has found exactly one project file in each folder.
            var templateFile = GetProjectFile(mergeProjectsInfo.TemplateInfo.ProjectFolderPath);
            var extensionFile = GetProjectFile(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath);

            var templateDesigners = _projectFileExtractor.ExtractAllDesigners(templateFile);
            var extesionDesigners = _projectFileExtractor.ExtractAllDesigners(extensionFile);

            // Designers are keyed by the full type name resolved through Type.GetType plus the
            // Namespace attribute; a type that cannot be resolved is keyed by its raw name, and a
            // missing attribute ends in a null dereference.
            var tempDesignersMap = templateDesigners.Select(designer => new Tuple<string, string>(
                ResolveDesignerName(designer.Attribute("DesignerName").Value),
                designer.Attribute("Namespace").Value)).ToArray();

            foreach (var extDesigner in extesionDesigners.Select(designer => new
            {
                DesignerName = ResolveDesignerName(designer.Attribute("DesignerName").Value),
                Namespace = designer.Attribute("Namespace").Value
            }))
            {
                // A match needs both the resolved name and the namespace to be equal. Each
                // matching extension designer sets VersionOrPathMissmatch and adds one message, so
                // an extension that lists the same designer twice yields two lines. The template
                // list is scanned once per extension designer.
                var designerExists = tempDesignersMap.Any(d => d.Item1 == extDesigner.DesignerName && d.Item2 == extDesigner.Namespace);

                if (designerExists)
                {
                    status |= ValidationStatus.VersionOrPathMissmatch;
                    var messageFormat = TextsIde.TemplateConflictingItem;
                    messages.AppendLine(String.Format(messageFormat, extDesigner.Namespace, mergeProjectsInfo.ExtensionInfo.ProjectFolderPath));
                }
            }

            return status;
        }

        /// <summary>
        /// Type.GetType(string) returns null for a name it cannot load, so the raw name is kept.
        /// For example "System.String, mscorlib" resolves to "System.String", which lets it match a
        /// designer written as "System.String" once both resolve.
        /// </summary>
        private static string ResolveDesignerName(string designerName)
        {
            var type = Type.GetType(designerName);
            return type != null ? type.FullName : designerName;
        }
    }
}
