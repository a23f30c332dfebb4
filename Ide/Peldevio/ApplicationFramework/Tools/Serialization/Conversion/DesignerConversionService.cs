/*
 * Runs one converter over a designer or screen XML document and saves what it changed.
 * ConvertDocument picks the route by file extension: a non-screen file is converted and saved in
 * place, while a screen file is handled as a pair with its companion file, whose path is the
 * screen path with the IDE's FileExtension, and both are saved together. ConvertDesignerDocument
 * is the shared step: it dispatches on the converter's interface and logs and rethrows failures,
 * so nothing is saved when a converter throws. The returned flag is true when a conversion ran and
 * its documents were written.
 */
#pragma warning disable 618
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using System;
using System.IO;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
  internal class DesignerConversionService : IDesignerConversionService
  {
    /// <summary>
    /// Pairs a loaded document with the path it is written back to, so SaveDocumentPair can write
    /// each document to its own file.
    /// </summary>
    private class DocumentContainer
    {
      public string FilePath { get; set; }
      public XDocument Document { get; set; }
    }

    private static readonly ILog logger = LogManager.GetLogger(typeof(DesignerConversionService));
    private readonly ILazy<IBrandServiceIde> brandServiceIde;
    private readonly ILazy<IDocumentIoHelper> documentIoHelper;

    /// <summary>
    /// The services are resolved lazily from the service container, so nothing is looked up until
    /// the first use of Value.
    /// </summary>
    internal DesignerConversionService()
      : this(ServiceContainerCF.GetServiceLazy<IBrandServiceIde>(), ServiceContainerCF.GetServiceLazy<IDocumentIoHelper>())
    {
    }

    internal DesignerConversionService(ILazy<IBrandServiceIde> brandServiceIde, ILazy<IDocumentIoHelper> documentIoHelper)
    {
      this.brandServiceIde = brandServiceIde;
      this.documentIoHelper = documentIoHelper;
    }

    public bool ConvertDocument(string designerDocumentPath, IConverter converter)
    {
      bool result = false;
      bool screenResult = false;

      // For a screen path this is the screen document, despite the variable name. With
      // DocumentIoHelper behind the interface, a missing file throws ArgumentException before any
      // converter runs.
      XDocument designerDocument = documentIoHelper.Value.LoadDocument(designerDocumentPath);
      var designerContainer = new DocumentContainer { FilePath = designerDocumentPath, Document = designerDocument };

      if (IsScreenDocument(designerDocumentPath))
      {
        // A designer converter works on the companion file loaded from disk. Any other converter
        // works on the screen document itself, and the companion is only reloaded so the pair is
        // saved together.
        screenResult = converter is IDesignerConverter
          ? ConvertScreenDocument(designerContainer, converter)
          : ConvertDesignerDocumentAndScreenDocumentPair(designerContainer, converter);
      }
      else
      {
        result = ConvertDesignerDocument(designerContainer, converter);

        if (result)
        {
          documentIoHelper.Value.SaveDocument(designerContainer.Document, designerDocumentPath);
        }
      }

      // Only one of the two flags is ever set. True therefore means a conversion ran and its
      // documents were saved, while a converter of neither supported interface yields false and
      // nothing is written.
      return result | screenResult;
    }

    private bool ConvertDesignerDocument(DocumentContainer designerContainer, IConverter converter)
    {
      bool result = false;

      try
      {
        logger.InfoFormat("Converting document: '{0}'.", designerContainer.FilePath);

        // There is no common interface for conversions at the moment, so just run whatever we can and fail silently.
        var xamlDocumentConverter = converter as IXamlConverter;
        // A converter that implements both interfaces takes the XAML branch only.
        if (xamlDocumentConverter != null)
        {
          xamlDocumentConverter.Convert(new XamlConversionContext(designerContainer.Document));
          // True only records that Convert returned without throwing, not that the document
          // changed, so callers save in either case.
          result = true;
        }
        else
        {
          var designerDocumentConverter = converter as IDesignerConverter;
          if (designerDocumentConverter != null)
          {
            designerDocumentConverter.Convert(new DesignerConversionContext(designerContainer.Document));
            result = true;
          }
        }
      }
      catch (Exception ex)
      {
        logger.Error("Conversion of document: '" + designerContainer.FilePath + "' failed.", ex);
        // Rethrowing skips the save in every caller, so the files on disk stay as they were.
        throw;
      }

      return result;
    }

    private bool ConvertDesignerDocumentAndScreenDocumentPair(DocumentContainer screenContainer, IConverter converter)
    {
      bool result = ConvertDesignerDocument(screenContainer, converter);
      if (result)
      {
        string designerDocumentPath = GetDesignerDocumentPath(screenContainer.FilePath);
        var designerContainer = new DocumentContainer { FilePath = designerDocumentPath, Document = documentIoHelper.Value.LoadDocument(designerDocumentPath) };

        SaveDocumentPair(screenContainer, designerContainer);
      }

      return result;
    }

    private bool ConvertScreenDocument(DocumentContainer screenContainer, IConverter converter)
    {
      string designerDocumentPath = GetDesignerDocumentPath(screenContainer.FilePath);
      var designerContainer = new DocumentContainer { FilePath = designerDocumentPath, Document = documentIoHelper.Value.LoadDocument(designerDocumentPath) };

      bool result = ConvertDesignerDocument(designerContainer, converter);
      if (result)
      {
        // The screen document is saved as it was loaded, unchanged by this converter.
        SaveDocumentPair(screenContainer, designerContainer);
      }

      return result;
    }

    /// <summary>
    /// Swaps the extension for the project items' file extension, so the screen's designer file
    /// beside it is found. An empty result falls back to the screen path itself.
    /// </summary>
    private string GetDesignerDocumentPath(string screenDocumentPath)
    {
      string designerDocumentPath = Path.ChangeExtension(screenDocumentPath, brandServiceIde.Value.FileExtension);
      return string.IsNullOrEmpty(designerDocumentPath) ? screenDocumentPath : designerDocumentPath;
    }

    private bool IsScreenDocument(string path)
    {
      // Path.GetExtension keeps the leading dot, so ScreenFileExtension must carry it too to
      // match. The comparison ignores case under the current culture.
      return string.Equals(Path.GetExtension(path), ((IBrandService)brandServiceIde.Value).ScreenFileExtension, StringComparison.CurrentCultureIgnoreCase);
    }

    private void SaveDocumentPair(DocumentContainer screenContainer, DocumentContainer designerContainer)
    {
      documentIoHelper.Value.SaveDocument(screenContainer.Document, screenContainer.FilePath);
      // The screen file is written first, so if the designer save throws, the screen file has
      // already been written.
      documentIoHelper.Value.SaveDocument(designerContainer.Document, designerContainer.FilePath);
    }
  }
}
