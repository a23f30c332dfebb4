using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

using log4net;

using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO
{

  /// <summary>
  /// This class is a file info, which represents a xml file.
  /// It contains all content of the file in a XDocument object.
  /// </summary>
  public class XmlFileInfo : FileInfo
  {
    private readonly ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory;
	  private readonly Lazy<XDocument> xmlFile;
	  private bool shouldSaveEncrypted;
		private bool shouldSaveEncryptedRuntime;

    /// <summary>
    /// Creates a file info for a xml file. The file is read and parsed when its content is first accessed.
    /// </summary>
    /// <param name="path">the path to the file to read in</param>
    public XmlFileInfo(string path)
      : this(path, ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>())
    {
    }

    /// <summary>
    /// The factory is resolved lazily, so it is only fetched when the document is first loaded or
    /// encrypted.
    /// </summary>
    private XmlFileInfo(string path, ILazy<IEncryptionStrategyFactory> lazyEncrpytionStrategyFactory)
      : base(path)
    {
      this.encryptionStrategyFactory = lazyEncrpytionStrategyFactory;
      // Loading is deferred, so a file that is never read is never parsed; the encryption flags
      // are set only once this runs.
      this.xmlFile = new Lazy<XDocument>(() => RetrieveAndDecryptDocument(path));
    }

    #region XmlFile

    /// <summary>
    /// Gets the Content of the file that was read when constructing the XmlFileInfo
    /// </summary>
    public virtual XDocument XmlFile
    {
      get
      {
        return this.xmlFile.Value;
      }
    }

    #endregion

  
	    #region DestinationFilename

		    private string _destinationFilename;

        /// <summary>
        /// Gets or sets the DestinationFilename.
        /// </summary>
        public string DestinationFilename
        {
          get
          {
            return _destinationFilename;
          }

          set
          {
            _destinationFilename = value;
          }
        }

		    #endregion

    #region Overridden Methods

    /// <summary>
    /// Saves the Content of the Xml document in a file at the specified path.
    /// </summary>
    /// <param name="targetPath">the path to save the file to</param>
    public override void SaveAt(string targetPath)
    {
      // IsValueCreated means the content was loaded and may have changed, so the in-memory
      // document must be written rather than copying the source file.
      if (File.Exists(Path) || xmlFile.IsValueCreated)
      {
        // If the file exists or we made some changes to the Xml File or we want to encrypt the file we have to save it completely new
        if (!File.Exists(Path))
        {
          throw new FileFormatException(ProjectMergeTextsIde.FileDoesNotExistCannotBeCopied.CurrentCultureFormat(Path));
        }

        if (!System.IO.Directory.Exists(targetPath))
        {
          System.IO.Directory.CreateDirectory(targetPath);
        }

        // DestinationFilename overrides the source file name only when it is non-null.
        var fileName = DestinationFilename == null ? FileName : DestinationFilename;
        var path = System.IO.Path.Combine(targetPath, fileName);
        this.SaveAndEncrypt(path);
      }
      else
      {
        // if no changes where made and the file is not encryted, we dont have to load the file and save it.
        base.SaveAt(targetPath);
      }
    }

    /// <summary>
    /// Design-time encryption wins when both flags are set; a file decrypted at load is written
    /// back in the same mode.
    /// </summary>
    private void SaveAndEncrypt(string path)
    {
      var xmlFile = this.XmlFile;

      //Encrypt to designtime
      if (this.shouldSaveEncrypted)
      {
        xmlFile = this.Encrypt(xmlFile);
      }
      else if (this.shouldSaveEncryptedRuntime)
      {
        xmlFile = this.EncryptRuntime(xmlFile);
      }

      // Screen and RTC files are written without an XML declaration and indented; other files use
      // the default XDocument save.
      if (this.IsSavingOfScreenOrRTC)
      {
        var xmlWriterSettings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true };
        using (var xmlWriter = XmlWriter.Create(path, xmlWriterSettings))
        {
          xmlFile.Save(xmlWriter);
        }
      }
      else
      {
        xmlFile.Save(path);
      }
    }

    /// <summary>
    /// The design-time strategy works on XmlDocument, so the content is converted both ways around
    /// the call.
    /// </summary>
    private XDocument Encrypt(XDocument xDocument)
    {
      var xmlDocument = xDocument.ToXmlDocument();
      xDocument = encryptionStrategyFactory.Value.GetEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(this.shouldSaveEncrypted).EncryptDocument(xmlDocument).ToXDocument();
      return xDocument;
    }

		private XDocument EncryptRuntime(XDocument xDocument)
		{
			var xmlDocument = xDocument.ToXmlDocument();
			xDocument = encryptionStrategyFactory.Value.GetEncryptionStrategy<IXmlEncryptionStrategyRuntime>(this.shouldSaveEncryptedRuntime).EncryptDocument(xmlDocument).ToXDocument();
			return xDocument;
		}

		/// <summary>
		/// Retrieves the and decrypt document.
		/// </summary>
		/// <param name="path">The path.</param>
		private XDocument RetrieveAndDecryptDocument(string path)
    {
      // The document is parsed before the encryption check; a malformed file throws here, before
      // any decryption.
      XDocument result = XDocument.Load(path);

      XmlDocument xmlDocument = result.ToXmlDocument();
      IXmlEncryptionStrategyRuntime encryptionRuntime = encryptionStrategyFactory.Value.GetEncryptionStrategy<IXmlEncryptionStrategyRuntime>(true);

      // Design-time encryption is checked first; runtime is only tried when the design-time check
      // is false.
      if (this.encryptionStrategyFactory.Value.GetEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(true).IsDocumentEcrypted(xmlDocument))
      {
        //Decrypt File designtime
        try
        {
          // The flag is set before decrypting, so it stays set even if decryption then fails.
          this.shouldSaveEncrypted = true;
          result = encryptionStrategyFactory.Value.GetEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(true).DecryptDocument(xmlDocument).ToXDocument();
        }
        catch (XmlException e)
        {
          throw new XmlException("Could not decrypt File {0}".CurrentCultureFormat(path), e);
        }
        catch (Exception)
        {
          Console.WriteLine();
        }
      }
      else if (encryptionRuntime.IsDocumentEcrypted(xmlDocument))
      {
        //Decrypt File runtime
        this.shouldSaveEncryptedRuntime = true;
        // Runtime decryption failures are not caught and reach the caller.
        result = encryptionRuntime.DecryptDocument(xmlDocument).ToXDocument();
      }

      return result;
    }

    private bool IsSavingOfScreenOrRTC
    {
      get
      {
        // Compared as written, so this depends on the case of the extension.
        return Extension == ScreenFileExtension || Extension == PeldevioFileExtension;
      }
    }

		#endregion
	}
}
