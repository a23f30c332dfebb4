/*
 * Merges project-item XML elements from one project file into another, and attaches a localization
 * entry that points at a forced parent screen to screen designer items. Execute reads the root
 * items element of the template and extension project files, checks their entries against the
 * previous merge's file names, and gathers the names to exclude. MergeObjectLists then walks the
 * source tree recursively: unmatched items are pruned by MergePath and inserted into the
 * destination, and matched groups have their nested Group contents merged. Execute fills the
 * templateObjectElements field and the later helpers read it, so they rely on Execute running
 * first.
 */
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

[ExportMergeCommand(typeof(IMergeCommand), typeof(ProjectItemsMerger), typeof(IProjectFileCommand), new Type[] { })]
class ProjectItemsMerger : IProjectFileCommand, IMergeCommand
{
  // The attribute names written on the Localization element come from the string resource table,
  // not from literals.
  static readonly string dependentUponAttributeName = StringResources.Lookup(13015);

  static readonly string generatedCodeFileNameAttributeName = StringResources.Lookup(13010);

  readonly string groupElementName;

  readonly IProjectFileSettings Settings;

  readonly IProjectFileProjectItemsExtractor projectItemsExtractor;

  readonly IObjectElementValidator ObjectElementValidator;

  // Set in Execute, then used as a second place to look for matches and as a source of names to
  // exclude.
  IEnumerable<XElement> templateObjectElements;

  [ImportingConstructor]
  public ProjectItemsMerger(IProjectFileSettings s, IProjectFileProjectItemsExtractor ex, IObjectElementValidator v)
  {
    Settings = s;
    ObjectElementValidator = v;
    groupElementName = "Group";
    projectItemsExtractor = ex;
  }

  #region IMergeCommand Members

  // The result holds only error statuses; a missing root element in either file stops the merge
  // before anything changes.
  public MergeResult Execute()
  {
    var s = new MergeResult();
    var extensionProjectRootElement = projectItemsExtractor.GetRootProjectItemsElementOrDefault(Settings.TemplateProjectFile);
    var targetProjecitRootElement = projectItemsExtractor.GetRootProjectItemsElementOrDefault(Settings.ExtensionProjectFile);

    templateObjectElements = projectItemsExtractor.GetAllDescendingObjectElementsExceptTemplateScreens(Settings.TemplateProjectFile);

    if (extensionProjectRootElement == null)
    {
      s.AddMergeResultStatus(MergeResultStatusSeverity.Error, ProjectMergeTextsIde.UnableToMergeElementInFimeIsMissing.CurrentCultureFormat(Settings.TemplateProjectFile.Path));
      return s;
    }
    else if (targetProjecitRootElement == null)
    {
      s.AddMergeResultStatus(MergeResultStatusSeverity.Error, ProjectMergeTextsIde.UnableToMergeElementInFimeIsMissing.CurrentCultureFormat(Settings.ExtensionProjectFile.Path));
      return s;
    }

    IList<string> templateObjectElementFileNames;
    IList<string> extensionProjectElementFileNames;

    // Both calls fill the name lists the merge later checks, but only a failure of the second call
    // adds an error.
    GetAndValidateIncludedFullNames(targetProjecitRootElement, out templateObjectElementFileNames);
    if (!GetAndValidateIncludedFullNames(extensionProjectRootElement, out extensionProjectElementFileNames))
    {
      s.AddMergeResultStatus(MergeResultStatusSeverity.Error, ProjectMergeTextsIde.MissingProjectFileFilenameItemsInResult.CurrentCultureFormat(System.Environment.NewLine, extensionProjectElementFileNames.ToText(), System.Environment.NewLine));
    }

    // Names already present among the template's object elements join the exclusion list, so those
    // items are never inserted again.
    templateObjectElementFileNames.AddRange(GetExistingFileNames());
    MergeObjectLists(targetProjecitRootElement, extensionProjectRootElement, templateObjectElementFileNames.ToArray());

    return s;
  }
  #endregion

  #region IProjectMergeCommands Members

  private IEnumerable<string> GetExistingFileNames()
  {
    // Skips elements with no name attribute and names that are empty.
    return templateObjectElements.Select(GetNameAttribute).Where(r => r != null).Select(r => r.Value).Where(s => string.IsNullOrEmpty(s) == false);
  }

  bool GetAndValidateIncludedFullNames(XElement e, out IList<string> fileNames)
  {
    return ObjectElementValidator.ValidateAllNonGroupsAreInResult(e, Settings.PreviousMergeFilenames, out fileNames);
  }

  void AddLocalizer(XElement element)
  {
    // Runs only when a forced parent screen is configured and the element is a screen designer
    // item.
    if (Settings.TemplateProjectForcedParentScreen == null)
      return;

    if (!projectItemsExtractor.IsScreenDesignerProjectItem(element))
      return;

    var dependentUponAttributeValue = projectItemsExtractor.GetOrAddDependentUponAttribute(element);
    dependentUponAttributeValue.Value = Settings.TemplateProjectForcedParentScreen.Name;

    var localizer = projectItemsExtractor.GetOrAddTemplateScreenElement(element);

    // Existing children are cleared so that a repeated merge leaves exactly one Localization
    // element.
    localizer.Elements().Remove();
    var locaizationElement = new XElement("Localization");
    localizer.Add(locaizationElement);

    XNamespace xmlns = "http://www.zenvinex.co.jp/AFCF/Gaip";
    locaizationElement.Add(new XAttribute(xmlns + "TemplateScreenType", typeof(TemplateScreen).AssemblyQualifiedName));
    locaizationElement.Add(new XAttribute(dependentUponAttributeName, Settings.TemplateProjectForcedParentScreen.Name));
    locaizationElement.Add(new XAttribute(generatedCodeFileNameAttributeName, Settings.TemplateProjectForcedParentScreen.RenderMode));
  }

  // Copies items from the first root into the second; the names in extentionFileNames act as an
  // exclusion list at every nesting level.
  void MergeObjectLists(XElement extensionProjectRoot, XElement targetProjectRoot, string[] extentionFileNames)
  {
    // The snapshot keeps the loop stable while the destination is modified.
    foreach (var child in projectItemsExtractor.ExtractChildObjects(extensionProjectRoot).ToArray())
    {
      var tempChild = child;
      // SingleOrDefault throws if two destination items share the name.
      var samefileObject = projectItemsExtractor.ExtractChildObjects(targetProjectRoot).SingleOrDefault(x => projectItemsExtractor.AreNameEqual(x, tempChild));

      var nameAttribute = projectItemsExtractor.GetNameAttributeOrDefault(child);
      var fileNameAttribute = projectItemsExtractor.GetFileNameAttributeOrDefault(child);

      if (samefileObject == null)
      {
        samefileObject = templateObjectElements.SingleOrDefault(x => projectItemsExtractor.AreNameEqual(x, tempChild));

        // An item is inserted only when it has both a name and a file name attribute and neither
        // value appears in the exclusion list.
        if (samefileObject == null
            && nameAttribute != null &&
            !extentionFileNames.Contains(nameAttribute.Value)
            && fileNameAttribute != null &&
            !extentionFileNames.Contains(fileNameAttribute.Value)
            )
        {
          MergePath(child, extentionFileNames);
          // A group left empty after pruning is not inserted.
          if (!projectItemsExtractor.IsGroupProjectItem(child) || projectItemsExtractor.ExtractChildObjects(child).Any())
          {
            targetProjectRoot.AddFirst(child);
            // AddFirst put the item at the front, so the first child is the inserted one.
            AddLocalizer(targetProjectRoot.Elements().First());
          }
        }
      }

      // The match may come from the destination or from the template objects; either way, groups
      // are merged level by level.
      if (samefileObject != null && projectItemsExtractor.IsGroupProjectItem(child))
      {
        // When the match has no Group element, the whole nested Group is inserted at once instead
        // of recursing.
        if (samefileObject.Element(groupElementName) == null)
        {
          samefileObject.AddFirst(child.Element(groupElementName));
        }
        else
        {
          MergeObjectLists(child.Element(groupElementName), samefileObject.Element(groupElementName), extentionFileNames);
        }
      }
    }

  }

  // Removes every child of project except those whose name and file name attributes are both
  // present and both absent from the list; with the list {"A.cs"}, Name="B" FileName="A.cs" is
  // removed while Name="B" FileName="B.cs" stays.
  void MergePath(XElement project, string[] extentionFileNames)
  {
    var childObjects = projectItemsExtractor.ExtractChildObjects(project).ToArray();
    foreach (var child in childObjects)
    {
      var nameAttribute = projectItemsExtractor.GetNameAttributeOrDefault(child);
      var fileNameAttribute = projectItemsExtractor.GetFileNameAttributeOrDefault(child);

      if (nameAttribute != null && !extentionFileNames.Contains(nameAttribute.Value))
      {
        if (fileNameAttribute != null
          && !extentionFileNames.Contains(fileNameAttribute.Value))
        {
          continue;
        }
      }
      child.Remove();
    }

    // Uses the snapshot taken before removal, so every group child is visited.
    var groupObjects = childObjects.Where(projectItemsExtractor.IsGroupProjectItem);
    foreach (var group in groupObjects)
    {
      MergePath(group, extentionFileNames);
    }

  }

  XAttribute GetNameAttribute(XElement element)
  {
    return projectItemsExtractor.GetNameAttributeOrDefault(element);
  }
  #endregion
}
