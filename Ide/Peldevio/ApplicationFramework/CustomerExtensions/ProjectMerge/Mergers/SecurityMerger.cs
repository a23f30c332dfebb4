/*
 * Prepares the security merge by pointing an injected settings object at the configuration files
 * of the template and extension projects, then lets the base merger run the security command
 * family. The paths are built from the two project folders in the merge info. The settings object
 * is the only state handed on to the commands here, so it must be filled before the base run
 * starts.
 */
using System;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Security;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Tools.Security;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers
{
    [TypeSet(new Type[] { typeof(SecurityManager) })]
    [ExportMerger(typeof(IMerger), typeof(SecurityMerger), MergeStrategy.Xml, MergeExecution.Parallell, new Type[] { })] 
    class SecurityMerger : MergerBase
    {
        // The configuration file is looked up under this fixed name in both project folders.
        static readonly string ConfigurationFileName = "ApplicationFramework.config";
        // Only the template's copy of this settings file is used; no extension counterpart is set.
        static readonly string ExtensionSettingsFileName = ApplicationFrameworkConstants.ApplicationFrameworkSettingsFileName + FileInfo.PeldevioFileExtension;

        private readonly ISecuritySettings securitySettings;

        // The merge commands handed to the base class are restricted to the ISecurityCommand
        // family from the provider.
        [ImportingConstructor]
        public SecurityMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory, IMergeCommandsProvider mergeCommands, ISecuritySettings securitySettings) : base(directoryService, fileInfoFactory, mergeCommands.GetFamilyCommands<ISecurityCommand>())
        {
            this.securitySettings = securitySettings;
        }

        protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeInfo)
        {
           // Three paths are built: ApplicationFramework.config in the template folder and in the
           // extension folder, and the settings file in the template folder only.
           string templatevolatileSettingsPath = System.IO.Path.Combine(mergeInfo.TemplateInfo.ProjectFolderPath, ConfigurationFileName);
           string extensionSettingsprojectPath = System.IO.Path.Combine(mergeInfo.ExtensionInfo.ProjectFolderPath, ConfigurationFileName);
           string templateSystemConfigurationSettingsPath = System.IO.Path.Combine(mergeInfo.TemplateInfo.ProjectFolderPath, ExtensionSettingsFileName);

           // The settings object's properties are overwritten on every call, so they describe only
           // the most recent merge.
           securitySettings.ExtensionSecurityFile = FileInfoFactory.CreateFileInfo< XmlFileInfo>(extensionSettingsprojectPath);
           securitySettings.TemplateSecurityFile = FileInfoFactory.CreateFileInfo< XmlFileInfo>(templatevolatileSettingsPath);
           securitySettings.TemplateSecuritySettingsFile = FileInfoFactory.CreateFileInfo<XmlFileInfo>(templateSystemConfigurationSettingsPath);

            // This call comes after the assignments, so anything in the base run that reads the
            // injected ISecuritySettings sees the files of this merge.
            return base.ExecuteMergeCommands(mergeInfo);
        }
    }
}
