/*
 * Loads and saves project XML documents, and checks that each file to load exists first. The three
 * load routes differ in how the file is read: plain XDocument.Load with whitespace kept, the
 * serializer factory's XDocument loader, or a serializer from the same factory.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;
using System;
using System.IO;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
  public class DocumentIoHelper : IDocumentIoHelper
  {
    private readonly IObjectSerializerFactoryIde objectSerializerFactoryIde;

    internal DocumentIoHelper()
      : this(ServiceContainerCF.GetService<IObjectSerializerFactoryIde>())
    {
    }

    private DocumentIoHelper(IObjectSerializerFactoryIde objectSerializerFactoryIde)
    {
      this.objectSerializerFactoryIde = objectSerializerFactoryIde;
    }

    /// <summary>
    /// File.Exists is also false for a null or invalid path, or for one the process may not read,
    /// so each of those throws ArgumentException here.
    /// </summary>
    private static void CheckFileAccess(string documentPath)
    {
      if (!File.Exists(documentPath))
      {
        ArgumentException loadException = new ArgumentException(String.Format(TextsIde.ProjectFileMustExist, documentPath));
        throw loadException;
      }
    }

    void IDocumentIoHelper.SaveDocument(XDocument document, string documentPath)
    {
      // Saving does no existence check and overwrites any file already at the path.
      document.Save(documentPath);
    }

    XDocument IDocumentIoHelper.DirectLoad(string projectPath)
    {
      CheckFileAccess(projectPath);

      return XDocument.Load(projectPath, LoadOptions.PreserveWhitespace);
    }

    XDocument IDocumentIoHelper.LoadDocument(string documentPath)
    {
      CheckFileAccess(documentPath);

      return objectSerializerFactoryIde.GetXDocumentLoader().Load(documentPath);
    }

    XDocument IDocumentIoHelper.LoadUsingTypeOnlyResolver(string documentPath)
    {
      CheckFileAccess(documentPath);

      return objectSerializerFactoryIde.GetSerializer((ISerializedObjectComponentCreator)null, true).LoadXDocumentSafe(documentPath);
    }
  }
}
