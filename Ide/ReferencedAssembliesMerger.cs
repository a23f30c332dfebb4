/*
 * Merges the referenced-assembly elements of two project files by handing the shared element-merge
 * logic in the base class three things: how to find the elements, how to find their root, and when
 * two elements count as the same. Elements are paired by file name.
 */
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using System;
using System.ComponentModel.Composition;
using System.Xml.Linq;

[ExportMergeCommand(typeof(IMergeCommand), typeof(ReferencedAssembliesMerger), typeof(IProjectFileCommand), new Type[] { })]
class ReferencedAssembliesMerger : ElementMergeCommandBase
{
  readonly IProjectFileExtractor projectItemsExtractor;
  readonly IProjectFileReferencedAssembliesExtractor referencedAssembliesProjectItemsExtractor;

  [ImportingConstructor]
  public ReferencedAssembliesMerger(IProjectFileSettings s, IProjectFileExtractor ex, IProjectFileReferencedAssembliesExtractor refExtractor) : base(s, ex)
  {
    projectItemsExtractor = ex;
    referencedAssembliesProjectItemsExtractor = refExtractor;
  }

  protected override MergeResult RunCommand()
  {
    // The three delegates tell the base merge which elements to list, where their container is,
    // and how to pair them.
    MergeElements((f) => referencedAssembliesProjectItemsExtractor.ExtractReferencedAssembliesElements(f), (f) => referencedAssembliesProjectItemsExtractor.GetReferencedAssembliesRootElementOrDefault(f), CompareObjectElementList);
    // Always returns an empty result; no status is added here.
    return new MergeResult();
  }

  bool CompareObjectElementList(XElement templateElement, XElement extensionElement)
  {
    // Two elements match when the file names the extractor reads from them are equal.
    return projectItemsExtractor.GetFileNameOrDefault(templateElement) == projectItemsExtractor.GetFileNameOrDefault(extensionElement);
  }
}
