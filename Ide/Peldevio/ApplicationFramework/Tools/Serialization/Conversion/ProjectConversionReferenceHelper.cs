/*
 * Finds the files a project document refers to. Elements whose type attribute names one of the
 * known project item types give their path attribute. These relative paths are either returned as
 * they are, or given a new extension and joined to a base folder, in some cases kept only when the
 * file exists. All results are deferred LINQ queries, so the document is walked and the disk is
 * checked each time a result is enumerated, not when the method is called.
 */
using Peldevio.ApplicationFramework.Tools.Expressions;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Tools.DeviceManager;
using Peldevio.ApplicationFramework.Tools.Report;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
  internal class ProjectConversionReferenceHelper : IProjectConversionReferenceHelper
  {
    /// <summary>
    /// Results come grouped by type in this order. An element whose type string contains more than
    /// one of these names is returned once for each match.
    /// </summary>
    private static IEnumerable<string> LoadReferencesFromDesignerTypes(XDocument project)
    {
      var designerReferences = FindProjectReferencesByType(project, typeof(DesignerProjectItem));
      var screenReferences = FindProjectReferencesByType(project, typeof(ScreenDesignerProjectItem));
      var controllerReferences = FindProjectReferencesByType(project, typeof(ControllerProjectItem));
      var expressionReferences = FindProjectReferencesByType(project, typeof(ExpressionDesignerProjectItem));
      var alarmDistributorServerReferences = FindProjectReferencesByType(project, typeof(AlarmDistributorServerProjectItem));
      var reportReferences = FindProjectReferencesByType(project, typeof(ReportsDesignerProjectItem));
      
      return  designerReferences.Concat(
        screenReferences.Concat(
          controllerReferences.Concat(
            expressionReferences.Concat(
            alarmDistributorServerReferences.Concat(reportReferences)))));
    }

    private static IEnumerable<string> GetDesignerReferences(string path, XDocument project)
    {
      var projectPaths = LoadReferencesFromDesignerTypes(project);

      return GetExistingFileReferences(path, projectPaths, XmlSerializationConstants.DesignerFileExtension);
    }

    private static IEnumerable<string> GetScreenReferences(string path, XDocument project)
    {
      var projectPaths = LoadReferencesFromDesignerTypes(project);
      // Screen references reuse the same designer-type list and differ only in the extension, so
      // every designer kind is probed for a screen file.
      return GetExistingFileReferences(path, projectPaths, XmlSerializationConstants.ScreenFileExtension);
    }

    private static IEnumerable<string> GetOutputDeviceReferences(XDocument project)
    {
      // Raw path values, neither joined to a folder nor checked on disk.
      return FindProjectReferencesByType(project, typeof(OutputDeviceProjectItem));
    }

    /// <summary>
    /// Each reference is combined with the given path and the new extension. Only the combined
    /// paths that exist on disk are yielded.
    /// </summary>
    private static IEnumerable<string> GetExistingFileReferences(string path, IEnumerable<string> references, string newExtension)
    {
      // For example, path Proj, reference Items\Main.abc and new extension .xyz give
      // Proj\Items\Main.xyz. A rooted reference replaces the folder, since Path.Combine keeps a
      // rooted second path.
      return references
        .Select(x => Path.Combine(path, Path.ChangeExtension(x, newExtension)))
        .Where(x => File.Exists(x));
    }
    
    private static IEnumerable<string> FindProjectReferencesByType(XDocument project, Type designerType)
    {
      // Only elements named with the type attribute name, in no XML namespace, are read. The type
      // match is a substring test on the full type name, and each matching element must carry the
      // path attribute or enumeration throws NullReferenceException.
      var references =
        project
          .Descendants(XName.Get(XmlSerializationConstants.TypeAttributeName))
          .Select(element => new
          {
            Element = element,
            Attribute = element.Attribute(XName.Get(XmlSerializationConstants.TypeAttributeName))
          })
          .Where(x => x.Attribute != null && x.Attribute.Value.Contains(designerType.FullName))
          .Select(x => x.Element.Attribute(XName.Get(XmlSerializationConstants.PathAttributeName)).Value);

      return references;
    }

    #region IProjectConversionReferenceHelper Members

    IEnumerable<string> IProjectConversionReferenceHelper.GetDesignerReferences(XDocument project)
    {
      // Relative paths straight from the document, with no base folder and no file check.
      return LoadReferencesFromDesignerTypes(project);
    }

    IEnumerable<string> IProjectConversionReferenceHelper.GetDesignerReferences(string path, XDocument project)
    {
      return GetDesignerReferences(path, project);
    }
        
    IEnumerable<string> IProjectConversionReferenceHelper.GetScreenReferences(string path, XDocument project)
    {
      return GetScreenReferences(path, project);
    }

    IEnumerable<string> IProjectConversionReferenceHelper.GetOutputDeviceReferences(XDocument project)
    {
      return GetOutputDeviceReferences(project);
    }

    /// <summary>
    /// The cross reference file of each designer the project references: its path in the project
    /// folder with the cross reference extension.
    /// </summary>
    IEnumerable<string> IProjectConversionReferenceHelper.GetCrossReferenceFiles(string path, XDocument project)
    {
      // Unlike the designer and screen lists, these paths are not checked with File.Exists.
      return LoadReferencesFromDesignerTypes(project).Select(x => Path.Combine(path, Path.ChangeExtension(x, ApplicationConstantsCF.CrossReferenceFileExtension)));
    }

    /// <summary>
    /// The type reference file of each designer the project references, as for the cross reference files.
    /// </summary>
    IEnumerable<string> IProjectConversionReferenceHelper.GetTypeReferenceFiles(string path, XDocument project)
    {
      return LoadReferencesFromDesignerTypes(project).Select(x => Path.Combine(path, Path.ChangeExtension(x, ApplicationConstantsCF.TypeReferenceFileExtension)));
    }

    #endregion
  }
}
