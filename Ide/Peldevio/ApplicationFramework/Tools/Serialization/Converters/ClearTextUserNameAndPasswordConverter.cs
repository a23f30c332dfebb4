using Core.Api.Service;
using Core.Api.Utilities;
using EncryptionLibrary;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Security;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Is used on an old project that has the user name and password in plain text.
    /// </summary>
    internal class ClearTextUserNameAndPasswordConverter : IProjectConverter
    {
        #region Constants
        private const string DataSourceType = nameof(DataSourceType);
        private const string ToolsCF = nameof(ToolsCF);
        private const string OpcClient = "Peldevio.ApplicationFramework.Tools.OpcClient";
        private const string DataSourceContainer = nameof(DataSourceContainer);
        private const string EmailDevice = nameof(EmailDevice);
        private const string OpcUaRootComponentName = "OpcUaServerRootComponent.peldevio";
        private const string UserName = nameof(UserName);
        private const string Password = nameof(Password);
        private const string PasswordStrength = nameof(PasswordStrength);
        private const string OpcDaRootComponentName = "1.xml";
        #endregion

        #region Fields
        /// <summary>
        /// Read through Value only in ConvertDataSources, where its FileExtension decides which
        /// project files are scanned.
        /// </summary>
        private readonly ILazy<IBrandService> _brandService;
        #endregion

        #region Constructors
        /// <summary>
        /// Resolves the brand service from the service container; the other constructor accepts one
        /// directly.
        /// </summary>
        internal ClearTextUserNameAndPasswordConverter() : this(ServiceContainerCF.GetServiceLazy<IBrandService>())
        {
        }

        internal ClearTextUserNameAndPasswordConverter(ILazy<IBrandService> brandService)
        {
            // Fails at construction on null, so the later Value access in ConvertDataSources
            // cannot hit a null field.
            Assert.IsNotNull(brandService, nameof(brandService));
            _brandService = brandService;
        }
        #endregion

        #region Methods
        #region Public Methods
        public void Convert(ProjectConversionContext context)
        {
            // GetDirectoryName returns null for a root path or a null FilePath, and ConvertDevice
            // treats that as nothing to convert.
            string directoryPath = Path.GetDirectoryName(context.FilePath);
            ConvertDevice(directoryPath);
        }
        #endregion

        #region Non-Public Methods
        /// <summary>
        /// Converts the e-mail device, the OPC UA root component and the data sources within <paramref name="directoryPath" />.
        /// </summary>
        /// <param name="directoryPath">The directory path that contains all system files for the current project.</param>
        private void ConvertDevice(string directoryPath)
        {
            if (directoryPath == null)
            {
                return;
            }

            // Yields dir\ToolsCF\EmailDevice; the backslash separator is fixed in the format
            // string, not taken from Path.
            string emailDeviceFile = Path.Combine(directoryPath, string.Format("{0}\\{1}", ToolsCF, EmailDevice));
            XmlConverterDevice(emailDeviceFile);

            ConvertOpcUaRootComponent(Path.Combine(directoryPath, OpcUaRootComponentName));
            ConvertDataSources(directoryPath);
        }

        private void ConvertOpcUaRootComponent(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return;
            }

            XDocument doc = XDocument.Load(filePath);
            XElement device = doc.Element(ProjectNode.Device);
            // Device may be absent, so dataSourceContainer can be null; both callees then return
            // without saving.
            XElement dataSourceContainer = device?.Element(DataSourceContainer);

            // The user name is encoded and the file saved, then ConfigurePasswordStrength edits
            // the same in-memory doc and saves again, so the file ends with both changes.
            ConvertUserName(doc, dataSourceContainer, filePath);
            ConfigurePasswordStrength(doc, dataSourceContainer, filePath);
        }

        private void ConvertDataSources(string directoryPath)
        {
            // For an extension xyz the pattern is *.xyz; subfolders are not searched.
            foreach (string file in Directory.GetFiles(directoryPath, $"*.{_brandService.Value.FileExtension}", SearchOption.TopDirectoryOnly))
            {
                XDocument doc = XDocument.Load(file);
                // Materialised so the containers can be checked and then read again without
                // re-walking the document.
                IReadOnlyList<XElement> dataSourceContainers = XmlTraverserHelper.GetElements(doc, ToolsCF, OpcClient, DataSourceContainer).ToList().AsReadOnly();

                // A file with no containers, or whose first container is not named OpcUa or OpcDa,
                // is left untouched and not re-saved.
                if (!dataSourceContainers.Any() || !IsOpcRootDa(dataSourceContainers))
                {
                    continue;
                }

                // Only the first container is converted, even if the file holds several; the doc
                // is saved after the user name and again after the password.
                ConvertUserName(doc, dataSourceContainers.FirstOrDefault(), file);
                ConvertPassword(doc, dataSourceContainers.FirstOrDefault(), file);
            }
        }

        private void XmlConverterDevice(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return;
            }

            // The file's root element must be the email service tag; otherwise nothing is changed
            // or saved.
            XElement emailService = XDocument.Load(filePath).Element(EmailService.TagNameConstant);

            if (emailService == null)
            {
                return;
            }

            XElement emailUserName = emailService.Element(ProjectNode.EmailUserNameTag);
            XElement emailPassword = emailService.Element(ProjectNode.EmailPasswordTag);

            if (emailUserName != null)
            {
                // The element text is replaced; user name and password use different vectors, so
                // each must be decoded with its own.
                emailUserName.SetValue(Obfuscator.Obfuscate(emailUserName.Value, EncryptionIvConstants.UserName));
            }

            if (emailPassword != null)
            {
                emailPassword.SetValue(Obfuscator.Obfuscate(emailPassword.Value, EncryptionIvConstants.Password));
            }

            // Writes the root element back over the original file.
            emailService.Save(filePath);
        }

        private void ConvertPassword(XDocument doc, XElement dataSourceContainer, string filePath)
        {
            if (dataSourceContainer == null)
            {
                return;
            }

            // The doc is saved even when the Password attribute is missing, because
            // EncryptProperty only skips the edit.
            EncryptProperty(dataSourceContainer, ProjectNode.Password, EncryptionIvConstants.Password);
            
            doc.Save(filePath);
        }

        private void ConvertUserName(XDocument doc, XElement dataSourceContainer, string filePath)
        {
            if (dataSourceContainer == null)
            {
                return;
            }

            EncryptProperty(dataSourceContainer, ProjectNode.UserName, EncryptionIvConstants.UserName);

            doc.Save(filePath);
        }

        private void ConfigurePasswordStrength(XDocument doc, XElement dataSourceContainer, string filePath)
        {
            if (dataSourceContainer == null)
            {
                return;
            }

            XAttribute password = dataSourceContainer.Attribute(ProjectNode.Password);

            if (password == null)
            {
                return;
            }

            // Strength must be taken from the clear-text value here, before the next line
            // overwrites it with a salted hash.
            PasswordStrength strength = PasswordValidator.Instance.GetStrength(password.Value);
            string rawPasswordStrength = strength.ToString();

            dataSourceContainer.SetAttributeValue(ProjectNode.Password, Hashing.SaltedHash(password.Value));
            // The enum name, such as the string form of the computed strength, is stored encoded
            // with its own vector in an attribute named PasswordStrength.
            dataSourceContainer.SetAttributeValue(nameof(PasswordStrength), Obfuscator.Obfuscate(rawPasswordStrength, EncryptionIvConstants.PasswordStrength));

            doc.Save(filePath);
        }

        /// <summary>Encrypt the value in the attribute with the given initialization vector.</summary>
        /// <param name="dataSourceContainer">Element that may contain the attribute.</param>
        /// <param name="attributeName">Name sof the attribute in <paramref name="dataSourceContainer"/> that may be modified.</param>
        private void EncryptProperty(XElement dataSourceContainer, string attributeName, byte[] initializationVector)
        {
            XAttribute attribute = dataSourceContainer.Attribute(attributeName);
            if (attribute == null)
            {
                return;
            }

            // SetAttributeValue replaces the existing attribute's value with the encoded form of
            // the original text.
            dataSourceContainer.SetAttributeValue(
                attributeName,
                Obfuscator.Obfuscate(attribute.Value, initializationVector));
        }

        /// <summary>
        /// Checks if the elements belong to an OPC data source.
        /// </summary>
        /// <param name="xDocument">The elements to check.</param>
        /// <returns>True if the first attribute found names an OPC data source type.</returns>
        private bool IsOpcRootDa(IEnumerable<XElement> xDocument)
        {
            IEnumerable<XAttribute> attributes = GetAttributes(xDocument, ProjectNode.Name);
            // Only the first container's Name value counts: OpcUa returns true here; otherwise it
            // must equal OpcDa. A missing attribute gives null and so false.
            if (attributes.FirstOrDefault()?.Value != global::Peldevio.ApplicationFramework.Interfaces.DataSourceType.OpcUa.ToString())
            {
                return attributes.FirstOrDefault()?.Value == global::Peldevio.ApplicationFramework.Interfaces.DataSourceType.OpcDa.ToString();
            }

            return true;
        }

        /// <summary>
        /// /// Gets all the attributes from an XDocument with the name.
        /// </summary>
        /// <param name="xDocument">The xDocument to gather the attributes from.</param>
        /// <param name="name">>The name of the attributes to get.</param>
        /// <returns>The list of attributes with the name to get.</returns>
        private IEnumerable<XAttribute> GetAttributes(IEnumerable<XElement> xDocument, string name)
        {
            // Yields one item per element: its first attribute whose local name matches
            // case-insensitively (for example NAME matches Name), or null when none does.
            return xDocument.Select(element => element.Attributes().FirstOrDefault(a =>  a.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase)));
        }
        #endregion
        #endregion
    }

    [Serializable]
    internal class GdeIsMissingException : Exception
    {
        public GdeIsMissingException(string message) : base(message)
        {
        }
    }
}
