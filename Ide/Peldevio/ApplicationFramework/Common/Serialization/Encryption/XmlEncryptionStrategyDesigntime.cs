/*
 * Encrypts and decrypts XML documents in place with the W3C XML Encryption format, using TripleDES
 * with a fixed key set once per process. Encryption replaces the whole root element with an
 * EncryptedData element. Decryption finds the first EncryptedData element and swaps it back for
 * the decrypted XML, while a document without one is returned unchanged.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Peldevio.ApplicationFramework.Common.Serialization.Encryption
{
	public class XmlEncryptionStrategyDesigntime : IXmlEncryptionStrategyDesigntime, IEncryptionStrategyBase
	{
		private static readonly TripleDES s_SymmetricAlgorithm;

		public bool StrategyIsEncrypted => true;

		/// <summary>
		/// The key comes from a constant, so documents encrypted by one run can be decrypted by any
		/// later run.
		/// </summary>
		static XmlEncryptionStrategyDesigntime()
		{
			s_SymmetricAlgorithm = new TripleDESCryptoServiceProvider();
			s_SymmetricAlgorithm.Key = Convert.FromBase64String("bmVvYXBwbGljYXRpb25mcmFtZXdvcms=");
		}

		private static bool DocumentEncrypted(XmlDocument xd)
		{
			// Detects any element named EncryptedData at any depth; XmlNodeList's indexer gives
			// null when the list is empty.
			return xd.GetElementsByTagName("EncryptedData")[0] != null;
		}

		private static XmlDocument EncryptDocumentCore(XmlDocument xmlDoc)
		{
			// The first element named like the root in document order is the root itself, so the
			// whole document body is encrypted.
			string name = xmlDoc.DocumentElement.Name;
			XmlElement xmlElement = xmlDoc.GetElementsByTagName(name)[0] as XmlElement;
			if (xmlElement == null)
			{
				throw new Exception(string.Format("Failed to find document type {0} within specified document.", name));
			}
			// Passing false encrypts the element including its tag, matching the "#Element" type
			// recorded below.
			byte[] cipherValue = new EncryptedXml(xmlDoc).EncryptData(xmlElement, s_SymmetricAlgorithm, false);
			EncryptedData encryptedData = new EncryptedData();
			encryptedData.Type = "http://www.w3.org/2001/04/xmlenc#Element";
			encryptedData.EncryptionMethod = new EncryptionMethod("http://www.w3.org/2001/04/xmlenc#tripledes-cbc");
			encryptedData.CipherData = new CipherData();
			encryptedData.CipherData.CipherValue = cipherValue;
			// Mutates and returns the same document instance; no DocumentEncrypted check is made,
			// so an already encrypted document gets wrapped a second time.
			EncryptedXml.ReplaceElement(xmlElement, encryptedData, false);
			return xmlDoc;
		}

		private static XmlDocument DecryptDocumentCore(XmlDocument xmlDoc)
		{
			if (!DocumentEncrypted(xmlDoc))
			{
				return xmlDoc;
			}
			XmlElement xmlElement = xmlDoc.GetElementsByTagName("EncryptedData")[0] as XmlElement;
			if (xmlElement == null)
			{
				throw new Exception("Unable to read encrypted data.");
			}
			EncryptedData encryptedData = new EncryptedData();
			encryptedData.LoadXml(xmlElement);
			EncryptedXml encryptedXml = new EncryptedXml();
			byte[] inArray = encryptedXml.DecryptData(encryptedData, s_SymmetricAlgorithm);
			// The decrypted bytes are parsed as XML and replace the EncryptedData element,
			// restoring the original root in the same document instance.
			encryptedXml.ReplaceData(xmlElement, inArray);
			return xmlDoc;
		}

		XmlDocument IXmlEncryptionStrategyDesigntime.DecryptDocument(XmlDocument xmlDocumentPlani)
		{
			if (DocumentEncrypted(xmlDocumentPlani))
			{
				return DecryptDocumentCore(xmlDocumentPlani);
			}
			return xmlDocumentPlani;
		}

		XmlDocument IXmlEncryptionStrategyDesigntime.EncryptDocument(XmlDocument xmlDocumentPlain)
		{
			return EncryptDocumentCore(xmlDocumentPlain);
		}

		bool IXmlEncryptionStrategyDesigntime.IsDocumentEcrypted(XmlDocument xmlDocument)
		{
			return DocumentEncrypted(xmlDocument);
		}
	}
}
