/*
 * Collects the recipe files for a parallel XML merge of a template project and an extension
 * project. Recipe file paths come from both project files. An extension recipe is kept only when
 * the extractor marks it as an extension recipe and no template recipe has the same path. Every
 * template recipe is added, and each clash is recorded as a conflict with a warning instead of
 * being merged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using System.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.RecipeXml;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.Tools.Recipe;

[TypeSet(new Type[] { typeof(Recipe) })]
[ExportMerger(typeof (IMerger), typeof (RecipeMerger), MergeStrategy.Xml, MergeExecution.Parallell)]
internal class RecipeMerger : MergerBase
{
    private readonly IProjectFileExtractor _projectFileExtractor;
    private readonly IRecipeExtractor _recipeExtractor;

    [ImportingConstructor]
    public RecipeMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory, IProjectFileExtractor projectFileExtractor, IRecipeExtractor recipeExtractor) : 
        base(directoryService, fileInfoFactory)
    {
        _projectFileExtractor = projectFileExtractor;
        _recipeExtractor = recipeExtractor;
    }

    protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeProjectsInfo)
    {
        MergeResult result = new MergeResult();

        IEnumerable<string> extensionRecipeFiles = _projectFileExtractor.ExtractRecipeFiles(ExtensionProjectFile);
        // A hash set makes the clash check below a constant-time lookup, and duplicate template
        // paths collapse to one entry.
        HashSet<string> templateRecipeFiles = new HashSet<string>(_projectFileExtractor.ExtractRecipeFiles(TemplateProjectFile));
        List<string> conficts = new List<string>();

        foreach (string file in extensionRecipeFiles)
        {
            XmlFileInfo xmlFileInfo = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.Combine(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath, file));

            // Recipes not recognised as extension content are skipped entirely: they are neither
            // merged nor counted as conflicts.
            if (!_recipeExtractor.IsExtensionRecipe(xmlFileInfo))
            {
                continue;
            }
            // The default string comparer compares paths ordinally and case-sensitively. When a
            // path is listed in both projects, only the template copy is kept, because it is added
            // in the next loop.
            if (templateRecipeFiles.Contains(file))
            {
                conficts.Add(file);
                continue;
            }

            result.AddFileToMerge(xmlFileInfo);
        }            

        foreach (string templateFile in templateRecipeFiles)
        {
            XmlFileInfo xmlFileInfo = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.Combine(mergeProjectsInfo.TemplateInfo.ProjectFolderPath, templateFile));
            result.AddFileToMerge(xmlFileInfo);
        }

        // Conflicts are reported only after both loops, as one warning that lists all clashing
        // paths joined with ", ".
        if(conficts.Any())
        {
            conficts.Each(s => result.ConflictInfos.Add(new ConflictInfo(s, typeof (Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger))));
            result.AddMergeResultStatus(MergeResultStatusSeverity.Warning, ProjectMergeTextsIde.DataloggerMerger_ConflictMessage.CurrentCultureFormat(conficts.ToString(", ")));
        }

        return result;
    }
}
