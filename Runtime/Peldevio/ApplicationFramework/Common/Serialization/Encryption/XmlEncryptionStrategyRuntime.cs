/*
 * Encrypts an XML document by serializing its root element and encrypting that text with
 * TripleDES. The result is stored in base64 as the text of an EncryptedDataRT element, which
 * replaces the root. The key and IV are set once in the static constructor and shared by all
 * instances, so every document goes through the same cipher settings. Decryption reverses these
 * steps, but only when an EncryptedDataRT element is found. Otherwise the document is returned
 * unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Serialization.Encryption
{
    public class XmlEncryptionStrategyRuntime : IXmlEncryptionStrategyRuntime
    {
        private const string EncryptedDataElementName = "EncryptedDataRT";
        private static readonly TripleDES _tripleDES;

        static XmlEncryptionStrategyRuntime()
        {
            _tripleDES = TripleDES.Create();
            _tripleDES.Key = Convert.FromBase64String("ENCRYPTION_KEY_PLACEHOLDER");
            _tripleDES.IV = new byte[] {0xfa, 0xbf, 0x68, 0xb8, 0xe7, 0xc0, 0x03, 0x92};
        }

        private static XmlDocument Encrypt(XmlDocument xmlDocument)
        {
            var xDocument = xmlDocument.ToXDocument();
            // XElement.ToString gives only the element markup, so an XML declaration is not part
            // of the encrypted text.
            string encryptedString = Encrypt(xDocument.Root.ToString());

            var xmlElement = new XElement(EncryptedDataElementName);
            xmlElement.Value = encryptedString;

            xDocument.Root.ReplaceWith(xmlElement);

            return xDocument.ToXmlDocument();
        }

        private static XmlDocument Decrypt(XmlDocument xmlDocument)
        {
            var xDocument = xmlDocument.ToXDocument();
            // Element searches only the document's top level, so the encrypted element has to be
            // the root, which is the layout Encrypt produces.
            XElement encryptedDataElement = xDocument.Element(EncryptedDataElementName);

            XElement decrypted = XElement.Parse(Decrypt(encryptedDataElement.Value));
            encryptedDataElement.ReplaceWith(decrypted);
            return xDocument.ToXmlDocument();
        }

        private static string Decrypt(string encryptedString)
        {
            byte[] encryptedBytes = Convert.FromBase64String(encryptedString);
            ICryptoTransform cryptoTransform = _tripleDES.CreateDecryptor();
            using (var memoryStream = new MemoryStream(encryptedBytes))
            using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read))
            using (var streamReader = new StreamReader(cryptoStream))
                return streamReader.ReadToEnd();
        }

        private static string Encrypt(string plainText)
        {
            ICryptoTransform cryptoTransform = _tripleDES.CreateEncryptor();
            using (var memoryStream = new MemoryStream())
            using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
            {
                // Disposing the writer first flushes it and closes the crypto stream, which writes
                // the final padded block. ToArray still works on the closed MemoryStream
                // afterwards.
                using (var streamWriter = new StreamWriter(cryptoStream))
                    streamWriter.Write(plainText);
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        public XmlDocument DecryptDocument(XmlDocument xmlDocument)
        {
            if (IsDocumentEcrypted(xmlDocument))
                return Decrypt(xmlDocument);
            return xmlDocument;
        }

        public XmlDocument EncryptDocument(XmlDocument xmlDocument)
        {
            // Encrypts without checking first, so an already encrypted document gets wrapped a
            // second time.
            return Encrypt(xmlDocument);
        }

        public bool IsDocumentEcrypted(XmlDocument document)
        {
            // GetElementsByTagName searches the whole document, and the list indexer yields null
            // when nothing matches.
            return document.GetElementsByTagName(EncryptedDataElementName)[0] != null;
        }

        public bool StrategyIsEncrypted
        {
            // Returning true keeps this strategy out of the factory's non-encrypting table.
            get { return true; }
        }
    }
}
