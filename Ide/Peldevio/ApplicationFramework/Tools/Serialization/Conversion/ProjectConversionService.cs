/*
 * Runs the conversion pipeline on a project document and writes the project file back to the path
 * it came from. The pipeline decides whether anything changed, and this class only saves when it
 * reports a change. The two services come from the service container unless the second constructor
 * is given them.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Core.Api.Service;
using Core.Api.Utilities;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
  class ProjectConversionService
  {
    private readonly ILazy<IDocumentIoHelper> documentIoHelper;
    private readonly ILazy<IConversionPipeline> conversionPipeline;

    internal ProjectConversionService()
      : this(ServiceContainerCF.GetServiceLazy<IDocumentIoHelper>(), ServiceContainerCF.GetServiceLazy<IConversionPipeline>())
    {
    }

    /// <summary>
    /// Lets callers supply both lazy services directly instead of taking them from the service
    /// container.
    /// </summary>
    internal ProjectConversionService(ILazy<IDocumentIoHelper> documentIoHelper, ILazy<IConversionPipeline> conversionPipeline)
    {
      this.documentIoHelper = documentIoHelper;
      this.conversionPipeline = conversionPipeline;
    }

    /// <summary>
    /// The project document is saved only when the pipeline reports a change. The pipeline is the
    /// one that edits projectDocument.Document in place.
    /// </summary>
    public bool ConvertProject(IProjectDocument projectDocument)
    {
      var projectPath = Path.GetDirectoryName(projectDocument.FilePath);

      bool result = conversionPipeline.Value.RunFromProjectDocument(projectDocument);

      if (result)
      {
        // Overwrites the file at the project's own path with the edited in-memory document.
        documentIoHelper.Value.SaveDocument(projectDocument.Document, projectDocument.FilePath);
      }

      // A false result means the file on disk was not touched.
      return result;

    }
  }
}
