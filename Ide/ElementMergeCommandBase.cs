/*
 * Copies elements that exist only in the extension project file into the template project file.
 * Execute forwards to RunCommand, and subclasses implement it by calling MergeElements with three
 * delegates: one selects the child elements to compare, one finds their parent group, and one
 * tests two elements for equality. Both project files are read from the injected settings object,
 * so they must be set before Execute runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Result = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;

internal abstract class ElementMergeCommandBase : IProjectFileCommand, IMergeCommand
{
    private readonly IProjectFileSettings _projectFileSettings;
    private readonly IProjectFileExtractor _projectFileExtractor;

    protected ElementMergeCommandBase(IProjectFileSettings projectFileSettings, IProjectFileExtractor projectFileExtractor)
    {
        _projectFileSettings = projectFileSettings;
        _projectFileExtractor = projectFileExtractor;
    }
    
    public Result.MergeResult Execute()
    {
        return RunCommand();
    }

    protected abstract Result.MergeResult RunCommand();

    protected void MergeElements(
        Func<XmlFileInfo, IEnumerable<XElement>> childGroupGetter, 
        Func<XmlFileInfo, XElement> parentGroupGetter,
        Func<XElement, XElement, bool> sortComparer)
    {
        var extensionObjects = childGroupGetter(arg: _projectFileSettings.ExtensionProjectFile);
        var templateObjects = childGroupGetter(arg: _projectFileSettings.TemplateProjectFile);
        // Keeps the extension's elements that have no match in the template under sortComparer,
        // with a hash delegate that returns 0 for all elements.
        var templateOnly = extensionObjects.Except(templateObjects, (s, a) => sortComparer(s, a), s => 0);
        // Materialized once, so the Any check and the Add below read the same elements without
        // enumerating again.
        var groups = templateOnly as XElement[] ?? templateOnly.ToArray();
        if (!groups.Any())
            return;

        // When the template already has the parent group, only the missing children are appended
        // to it.
        var templateProject = parentGroupGetter(arg: _projectFileSettings.TemplateProjectFile);
        if (templateProject != null)
        {
            templateProject.Add(groups);
            return;
        }

        // With no parent group in the template, the extension's whole parent group is added under
        // the template's root object element, not just the missing children.
        var extensionProject = parentGroupGetter(arg: _projectFileSettings.ExtensionProjectFile);
        _projectFileExtractor.GetRootObjectElement(_projectFileSettings.TemplateProjectFile).Add(extensionProject);
    }
}
