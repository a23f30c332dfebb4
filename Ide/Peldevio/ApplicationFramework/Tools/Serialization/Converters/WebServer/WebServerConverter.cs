/*
 * Moves a project's web server setup into a new settings format during conversion. Convert finds
 * the element named WebServerRootComponent in the project XAML and stops if there is none. If the
 * separate root component file exists, it builds a WebServerSettings file from that file's
 * password and user name bindings. Convert then always swaps the XAML element for a freshly built
 * one and deletes two obsolete settings files. File work goes through
 * IWebServerConverterFileAccess and password checks through IPasswordValidator, so both can be
 * replaced in tests.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Xml.Linq;
    using Conversion.Pipeline.Contexts;
    using Conversion.Pipeline.Interfaces;
    using EncryptionLibrary;

    internal class WebServerConverter : IProjectConverter, IConverter<ProjectConversionContext>
    {
        internal const string RootComponentName = "WebServerRootComponent";
        internal const string WebServerSettingsName = "WebServerSettings";
        internal const string RootComponentFileName = "WebServerRootComponent.peldevio";

        private static readonly byte[] ObfuscationKey = EncryptionKeys.GetBytes(EncryptionKeys.String_1);
        private static readonly string WebServerSettings;

        private readonly IObfuscationService _obfuscationService = new ObfuscationService();
        private readonly IWebServerConverterFileAccess _fileAccess;
        private readonly IPasswordValidator _passwordValidator;

        public WebServerConverter(IWebServerConverterFileAccess fileAccess, IPasswordValidator passwordValidator)
        {
            _fileAccess = fileAccess;
            _passwordValidator = passwordValidator;
        }

        public void Convert(ProjectConversionContext context)
        {
            // The settings file and the obsolete files are resolved relative to the folder that
            // holds the project file.
            var projectDirectory = Path.GetDirectoryName(context.FilePath);

            if (false == TryGetRootComponent(context.XmlDocument, out var xml))
            {
                return;
            }

            // Without the root component file no settings file is written, but the XAML element is
            // still replaced and the old files are still removed.
            if (_fileAccess.TryGetRootComponentFile(projectDirectory, out var rootComponent))
            {
                ConvertRootComponent(projectDirectory, rootComponent);
            }

            ReplaceXml(xml);
            _fileAccess.RemoveObsoleteFiles(projectDirectory);
        }

        private static bool TryGetRootComponent(XDocument parsedXaml, out XElement root)
        {
            // Searches every element by the value of its Name attribute; the string cast gives
            // null when the attribute is missing, so such elements are skipped rather than
            // throwing.
            root = parsedXaml.Descendants().FirstOrDefault(e => (string) e.Attribute(ElementNames.Name) == RootComponentName);
            return root != null;
        }

        private void ConvertRootComponent(string projectDirectory, XDocument rootComponent)
        {
            // Takes the first attribute with each binding name anywhere in the file; either value
            // is null when no element carries it.
            var password = rootComponent.Descendants().Attributes(WebServerHtmlParser.PasswordLoadBinding).FirstOrDefault()?.Value;
            var userName = rootComponent.Descendants().Attributes(WebServerHtmlParser.UsernameLoadBinding).FirstOrDefault()?.Value;
            string siteRoot = "WebSite", serverPasswordHash = null, xyZzsCode = null;
            var passwordInOldFormat = false;

            if (!string.IsNullOrEmpty(password))
            {
                // Only the salted hash is written out; PasswordInOldFormat is true when the stored
                // password fails the IPasswordValidator rules.
                serverPasswordHash = Hashing.SaltedHash(password);
                passwordInOldFormat = !_passwordValidator.IsValid(password);
            }

            if (!string.IsNullOrEmpty(userName))
            {
                xyZzsCode = _obfuscationService.Obfuscate(userName, ObfuscationKey);
            }

            // PathExists also moves a preset site folder to WebSite\WebSite, so when it returns
            // true the site root becomes WebSite\WebSite instead of WebSite.
            if (_fileAccess.PathExists(projectDirectory))
            {
                siteRoot = @"WebSite\" + siteRoot;
            }

            ReplaceWebServerSettings(
                new ConfigurationSettings
                    {
                        ServerPasswordHash = serverPasswordHash,
                        XyZzsCode = xyZzsCode,
                        SiteRoot = siteRoot,
                        ProjectDirectory = projectDirectory,
                        PasswordInOldFormat = passwordInOldFormat
                    });
        }

        private void ReplaceXml(XElement xml)
        {
            var xmlString = "<" + RootComponentName + " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" xmlns:r=\"clr-namespace:System;assembly=mscorlib\" x:Name = \"" + RootComponentName + "\"><" + RootComponentName + @".Setting><r:String>{" +
                            WebServerSettings + "}</r:String></" + RootComponentName + ".Setting></" + RootComponentName + ">";

            // ReplaceWith swaps the found element in place inside context.XmlDocument, so the
            // change is part of the document being converted.
            xml.ReplaceWith(XElement.Parse(xmlString));
        }

        private void ReplaceWebServerSettings(ConfigurationSettings settings)
        {
            // A missing hash or user name code drops its element entirely; SecurityElement.Escape
            // keeps quotes and angle brackets in the values from breaking the attribute.
            var hash = settings.ServerPasswordHash == null ? string.Empty : "<PasswordHash value=\"" + SecurityElement.Escape(settings.ServerPasswordHash) + "\"/>";
            var xyzzs = settings.XyZzsCode == null ? string.Empty : "<XyZzsCode value=\"" + SecurityElement.Escape(settings.XyZzsCode) + "\"/>";
            string xml;
            // Boolean ToString gives True or False, so it is lower-cased to write true or false.
            xml = @"<Settings xmlns=""uri:www.settings.example/namespaces/Web/Server/3.0.0/Settings"">"
                  + "<WebSiteRootDirectory>" + WebServerSettings + "</WebSiteRootDirectory>" + xyzzs + hash
                  + "<SiteRoot>"
                  + settings.SiteRoot + "</SiteRoot><PasswordInOldFormat>"
                  + settings.PasswordInOldFormat.ToString().ToLower() + "</PasswordInOldFormat>" + @"</Settings>";

            _fileAccess.WriteAllText(settings.ProjectDirectory, xml);
        }

        /// <summary>
        /// Holds the values gathered from the root component file and passes them to
        /// ReplaceWebServerSettings in one object.
        /// </summary>
        private class ConfigurationSettings
        {
            public string ProjectDirectory { get; set; }

            public string SiteRoot { get; set; }

            public string ServerPasswordHash { get; set; }

            public string XyZzsCode { get; set; }

            public bool PasswordInOldFormat { get; set; }
        }
    }
}
