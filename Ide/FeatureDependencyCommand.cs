/*
 * Adds to the template project file each feature dependency from the extension project whose name
 * attribute matches none in the template. MEF builds it with the shared settings and extractor, so
 * both project files must already be loaded into the settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Result = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;

[ExportMergeCommand(
     typeof(IMergeCommand),
     typeof(ProjectItemsMerger),
     typeof(IProjectFileCommand))]
internal class FeatureDependencyCommand : IProjectFileCommand
{
    private readonly IProjectFileSettings _projectFileSettings;
    private readonly IProjectFileExtractor _projectFileExtractor;
    /// <summary>
    /// Attribute key set once in the static constructor and used to match dependencies by name.
    /// </summary>
    private static readonly XName NameAttribute;

    static FeatureDependencyCommand()
    {
        NameAttribute = "name";
    }

    [ImportingConstructor]
    public FeatureDependencyCommand(IProjectFileSettings projectFileSettings, IProjectFileExtractor projectFileExtractor)
    {
        _projectFileSettings = projectFileSettings;
        _projectFileExtractor = projectFileExtractor;
    }

    public Result.MergeResult Execute()
    {
        var project = _projectFileExtractor.GetFeatureDependencies(_projectFileSettings.TemplateProjectFile);
        var extensionProject = _projectFileExtractor.GetFeatureDependencies(_projectFileSettings.ExtensionProjectFile);
        // Names are compared with ==, so the match is ordinal and case-sensitive: "Core" and
        // "core" count as different features.
        var diffactiveXFeatures = extensionProject.Except(project, (a, b) => a.Attribute(NameAttribute).Value == b.Attribute(NameAttribute).Value, s => 0);
        // Gets or creates the container, so new dependencies can be added even when the template
        // has none yet.
        var actiuveXFeatureElement = _projectFileExtractor.GetOrCreateFeatureDependencyElement(_projectFileSettings.TemplateProjectFile);

        foreach (var selectnewHandlerdFeature in diffactiveXFeatures)
            actiuveXFeatureElement.Add(selectnewHandlerdFeature);

        // Returns an empty result whatever the number of dependencies added.
        return new Result.MergeResult();
    }
}
