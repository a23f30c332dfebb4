/*
 * Decides which script modules from an extension project are carried into a merge with a template
 * project. It checks the module names listed in the extension project file one by one, and
 * considers only those whose XML marks them as extension modules. A name that the template also
 * lists becomes a conflict. Any other module is either queued for merging or reported as removed,
 * depending on a template setting. Conflicts and removals end up as warnings on the returned
 * MergeResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ScriptModules;
using Peldevio.ApplicationFramework.Tools.ScriptModule;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers
{
    [TypeSet(new Type[] { typeof(ScriptModule) })]
    [ExportMerger(typeof(IMerger), typeof(ScriptModuleMerger), MergeStrategy.Xml, MergeExecution.Parallell, new Type[] { })]
    class ScriptModuleMerger : MergerBase
    {
        private readonly IProjectFileExtractor extractorProvider;
        private readonly IScriptModulesXmlExtractor scriptModulesXmlExtractor;

        [ImportingConstructor]
        public ScriptModuleMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory, IProjectFileExtractor extractorProvider,
            IScriptModulesXmlExtractor scriptModulesXmlExtractor)
            : base(directoryService, fileInfoFactory)
        {
            this.extractorProvider = extractorProvider;
            this.scriptModulesXmlExtractor = scriptModulesXmlExtractor;
        }

        protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeInfo)
        {
            // The template's PermitExtensionProjectScreenScripts setting is read once per merge
            // and decides, for every non-conflicting extension module, whether it is merged or
            // only reported as removed.
            var extractScriptScreens = TemplateProjectSettings.ReadSettingsSafe(extractorProvider.ExtractTemplateProjectSettings(TemplateProjectFile)).PermitExtensionProjectScreenScripts;
            var mergeResult = new MergeResult();
            List<string> removedCandidates = new List<string>();

             // This list is materialised to an array because it is searched once per extension
             // module; the lookup is an exact, case-sensitive string match on the name as it is
             // listed in the project file.
             string[] templateProjectScriptModules = extractorProvider.ExtractScriptModules(TemplateProjectFile).ToArray();
            List<string> conflictingModules = new List<string>();

            foreach (string scriptModuleName in extractorProvider.ExtractScriptModules(ExtensionProjectFile))
            {
                // The module file is resolved against the extension project folder. Modules that
                // the XML check does not mark as extension modules are skipped without any warning
                // or conflict.
                FileInfo fileInfo = FileInfoFactory.CreateFileInfo(Path.Combine(mergeInfo.ExtensionInfo.ProjectFolderPath, scriptModuleName));
                bool modulesAreExtensionsModules = scriptModulesXmlExtractor.IsScriptModuleAnExtensionModule(fileInfo);
                if (!modulesAreExtensionsModules)
                {
                    continue;
                }

                // A name present in both projects is recorded as a conflict and is never added to
                // the merge, whatever the template setting says.
                if (templateProjectScriptModules.Contains(scriptModuleName))
                {
                    conflictingModules.Add(scriptModuleName);
                }
                else
                {
                    if (extractScriptScreens)
                    {
                        AddFile(mergeResult, fileInfo);
                    }
                    else
                    {
                        // Only the bare name is kept for the warning, so a listed name such as
                        // Orders.x is reported as Orders.
                        removedCandidates.Add(Path.GetFileNameWithoutExtension(scriptModuleName));
                    }
                }
            }

            if (conflictingModules.Any())
            {
                // Each conflict is recorded with the ScriptModule type and null for both object
                // arguments that follow it, and a single warning lists all conflicting names
                // together.
                conflictingModules.Each(name => mergeResult.ConflictInfos.Add(new ConflictInfo(name, typeof(ScriptModule), null, null, false)));
                mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Warning, ProjectMergeTextsIde.ScriptmoduleConflictFormat.CurrentCultureFormat(Environment.NewLine, conflictingModules.ToString(", ")));
            }

            if (removedCandidates.Any())
            {
                // Removed names are joined with a plain comma into one warning rather than one
                // warning per module.
                var scriptModuleNames = String.Join(",", removedCandidates);
                mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Warning, ProjectMergeTextsIde.MergeScriptModule_RemovedDueToTemplateSetting.CurrentCultureFormat(scriptModuleNames));                    
            }

            return mergeResult;
        }

        // Adds the module file together with its companion file, whose path is the module path
        // with its extension replaced by FileInfo.ScriptFileExtension.
        private void AddFile(MergeResult mergeResult, FileInfo fileInfo)
        {
            var designerFile = Path.ChangeExtension(fileInfo.Path, FileInfo.ScriptFileExtension);
            var designerFileInfo = FileInfoFactory.CreateFileInfo(designerFile);
            // Both files must exist on disk. If either is missing, neither is added and nothing is
            // reported, so the module silently drops out of the merge.
            if (!DirectoryService.FileExists(designerFileInfo.Path) || !DirectoryService.FileExists(fileInfo.Path))
            {
                return;
            }

            mergeResult.AddFileToMerge(fileInfo);
            mergeResult.AddFileToMerge(designerFileInfo);
        }
    }   
}
