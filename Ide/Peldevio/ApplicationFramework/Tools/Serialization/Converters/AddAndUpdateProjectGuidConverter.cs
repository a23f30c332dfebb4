/*
 * Writes a project GUID into designer XML and into linked configuration files, as one versioned
 * XML conversion step. ConvertDesigner looks up the GUID once and caches it in projectGuid, taking
 * it from the open project or else from the single project file in the folder. It then adds an
 * Object attribute to elements whose ui namespace declaration names a listed version, and rewrites
 * a linked custom configuration file through a per-type converter. ConvertProject adds the same
 * GUID to qualifying DesignerButton elements and then clears the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Core.Api.Service;
using log4net;
using Microsoft.Build.Exceptions;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Security;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion(@"2.20.247.0")]
    public class AddAndUpdateProjectGuidConverter : XmlConverter
    {
        /// <summary>
        /// Attribute that carries the project GUID on designer elements;
        /// ConvertProjectComponentGuid uses the same name through its own constant.
        /// </summary>
        private const string GuidAttribute = @"Object";
        private static readonly ILog Log = LogManager.GetLogger(typeof(AddAndUpdateProjectGuidConverter));
        /// <summary>
        /// Used only to format the failure message that ConvertDesigner logs.
        /// </summary>
        private readonly string prefix;

        /// <summary>
        /// Cached between calls: ConvertDesigner fills it and ConvertProject resets it to null.
        /// </summary>
        private string projectGuid;
        /// <summary>
        /// Folder for which configType2FormInterface was last built, compared by string equality.
        /// </summary>
        private string projectFolderPath;

        /// <summary>
        /// Maps the resolved type of a CustomConfigFile element to the converter that rewrites its
        /// configuration file; each converter keeps the GUID that was cached when the map was
        /// built.
        /// </summary>
        private IDictionary<Type, IConfigConverter> configType2FormInterface = new Dictionary<Type, IConfigConverter>();

        /// <summary>
        /// Matched exactly against the text before the first colon of a ui namespace value, so any
        /// version not listed here leaves the element unchanged.
        /// </summary>
        private readonly IList<string> needConvertVersion = new List<string>
        {
            @"8.24.93.0",
            @"8.24.94.0",
            @"8.24.95.0",
            @"8.24.96.0",
            @"8.24.97.0",
            @"8.24.98.0",
            @"8.24.99.0",
            @"8.24.100.0",
            @"8.24.101.0",
            @"8.24.102.0",
            @"8.24.104.0",
            @"8.24.105.0",
            @"8.24.106.0",
            @"8.25.0.0",
            @"8.25.1.0",
            @"8.25.2.0",
            @"8.25.3.0",
            @"8.25.4.0",
            @"8.25.5.0",
            @"8.25.6.0",
            @"8.25.7.0",
            @"8.25.8.0",
            @"8.25.9.0",
            @"8.25.10.0",
            @"8.25.11.0",
            @"8.25.12.0",
            @"8.25.13.0",
            @"8.25.14.0",
            @"8.25.15.0",
            @"8.25.16.0",
            @"8.25.17.0",
            @"8.25.18.0",
            @"8.25.19.0",
            @"8.25.20.0",
            @"8.26.0.0",
            @"8.26.1.0",
            @"8.26.2.0",
            @"8.26.3.0",
            @"8.26.4.0",
            @"8.26.5.0",
            @"8.26.6.0",
            @"8.26.7.0",
            @"8.26.8.0",
            @"8.26.9.0",
            @"8.26.10.0",
            @"8.26.12.0",
            @"8.26.13.0",
            @"8.26.14.0",
            @"8.26.15.0",
            @"8.26.16.0",
            @"8.26.17.0",
            @"8.26.18.0",
            @"8.26.19.0",
            @"8.26.20.0",
            @"8.26.21.0",
            @"8.26.22.0",
            @"8.26.23.0",
            @"8.26.24.0",
            @"8.26.25.0",
            @"8.26.26.0",
            @"8.26.27.0",
            @"8.26.28.0",
            @"8.26.29.0",
            @"8.26.30.0",
            @"8.26.31.0",
            @"8.26.32.0",
            @"8.26.33.0",
            @"8.26.34.0",
            @"8.26.35.0"
        };

        public AddAndUpdateProjectGuidConverter()
        {
            prefix = @"$(ProjectGuid)";
        }

        /// <summary>
        /// Clears the cached GUID after this pass whatever the result, so the next ConvertDesigner
        /// call looks it up again.
        /// </summary>
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            var result = ConvertProjectComponentGuid(document);
            projectGuid = null;
            return result;
        }

        private bool ConvertProjectComponentGuid(XDocument document)
        {
            const string targetProjectComponentGuidName = "Object";
            // Only buttons without an Object attribute are visited, so existing values are never
            // overwritten.
            IEnumerable<XElement> elements = document.Descendants("DesignerButton").Where(text => text.Attribute(targetProjectComponentGuidName) == null);
            foreach (var element in elements)
            {
                // The first attribute is read as a type name, so a button with no attributes has
                // nothing to check.
                if (element.FirstAttribute == null)
                {
                    continue;
                }
                // Type.GetType returns null for a name it cannot resolve, and
                // IsAssignableFrom(null) is false, so such buttons are skipped.
                var type = Type.GetType(element.FirstAttribute.Value);
                if (typeof(IScreenDesignerProjectItem).IsAssignableFrom(type))
                {
                    // If projectGuid is still null at this point, SetAttributeValue with null adds
                    // nothing and the button stays without an Object attribute.
                    element.SetAttributeValue(targetProjectComponentGuidName, projectGuid);
                }
            }
            return true;
        }

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            try
            {
                // Looked up at most once while cached; if ExtractGuid returns null, the lookup
                // repeats on the next call.
                if (projectGuid == null)
                {
                    projectGuid = ExtractGuid(folderPath);
                }
                // The map is rebuilt only when the folder changes, so all designer files in one
                // folder share the same converters and the GUID they were built with.
                if (!folderPath.Equals(projectFolderPath))
                {
                    projectFolderPath = folderPath;
                    configType2FormInterface = new Dictionary<Type, IConfigConverter>
                    {
                        { typeof(SecurityManager), new ConvertConfigSecurityElements(projectGuid) },
                        { typeof(AddressBook.AddressBook), new ConvertConfigAddressBook(projectGuid) },
                        { typeof(AlarmDistributorServer.AlarmDistributorServer), new ConvertConfigAlarmDistributor(projectGuid) }
                    };
                }

                ConvertDesignerScreen(document);
                ConvertRelatedConfigFiles(document, folderPath);
            }
            catch (NullReferenceException exception)
            {
                Log.Error(Resources.Texts.TextsIde.FailedToConvertFormat.CurrentCultureFormat(prefix), exception);
                return false;
            }
            return true;
        }

        private void ConvertDesignerScreen(XDocument document)
        {
            XNamespace xmlns = XNamespace.Xmlns;
            IEnumerable<XElement> designerRootElements = document.Descendants();
            foreach (XElement element in designerRootElements)
            {
                // Skips elements that have no ui namespace declaration or whose version is not
                // listed.
                if (!ConvertScreenDesignerToolsProjectGuidNamespace(element.Attribute(xmlns + "ui")))
                {
                    continue;
                }

                // An existing GUID is kept.
                if (element.Attribute(GuidAttribute) != null)
                {
                    continue;
                }

                element.SetAttributeValue(GuidAttribute, projectGuid);
            }
        }

        private void ConvertRelatedConfigFiles(XDocument document, string folderPath)
        {
            string fileName;
            string fileAbsolutePath;
            XNamespace xmlns = @"http://peldevio.com/2007/ApplicationConfiguration";

            // Only the first CustomConfigFile element in the document is considered.
            var failoverElement = document.Descendants(@"CustomConfigFile").FirstOrDefault();
            if (failoverElement == null)
            {
                return;
            }
            Type failoverType = Type.GetType(failoverElement.Attribute(xmlns + "Type").Value);
            // The body runs at most once, because every path ends in return or break.
            while (true)
            {
                if (failoverType == null)
                {
                    return;
                }

                if (!configType2FormInterface.ContainsKey(failoverType))
                {
                    break;
                }

                // Example: FilePath "Alarms" in folder "C:\P" gives
                // "C:\P\Alarms.Configuration.xml"; if that file is missing, the conversion skips
                // it silently.
                fileName = failoverElement.Attribute(xmlns + "FilePath").Value + @".Configuration.xml";
                fileAbsolutePath = Path.Combine(folderPath, fileName);
                if (FileHelper.Exists(fileAbsolutePath))
                {
                    var fileDocument = LoadDocumentElements(fileAbsolutePath);
                    configType2FormInterface[failoverType].ConvertElements(fileDocument);
                    // The converted document is written back over the same file.
                    SaveDocumentElements(fileDocument, fileAbsolutePath);
                }

                break;
            }
        }

        /// <summary>
        /// Overridable, so a subclass can redirect where configuration files are read from.
        /// </summary>
        protected virtual XDocument LoadDocumentElements(string filepath)
        {
            return XDocument.Load(filepath);
        }

        /// <summary>
        /// Overridable together with LoadDocumentElements, so a subclass can redirect where files
        /// are written.
        /// </summary>
        protected virtual void SaveDocumentElements(XDocument document, string filepath)
        {
            document.Save(filepath);
        }

        /// <summary>
        /// Uses the GUID of the project held by IProjectManager first. Otherwise the folder must
        /// hold exactly one file with the brand's project extension; none or several throws
        /// InvalidProjectFileException.
        /// </summary>
        protected virtual string ExtractGuid(string folderPath)
        {
            var brandService = ServiceContainerCF.GetService<IBrandServiceIde>();
            var projectManager = ServiceContainerCF.GetService<IProjectManager>();
            if (projectManager?.Project?.Guid != null)
            {
                return projectManager.Project.Guid.ToString();
            }

            var projectFilepath = Directory.GetFiles(folderPath, @"*." + brandService.ProjectFileExtension);
            if (projectFilepath.Length == 0)
            {
                throw new InvalidProjectFileException(Resources.Texts.TextsIde.UnableToLocateProjectfileAt0Format.CurrentCultureFormat(folderPath));
            }

            if (projectFilepath.Length > 1)
            {
                throw new InvalidProjectFileException(Resources.Texts.TextsIde.ProjectMultipleProjectFilesInFolder.CurrentCultureFormat(folderPath, brandService.ProjectFileExtension));
            }

            // Returns null when the root element is not the expected project element, or when the
            // Guid element or its Value attribute is absent.
            var projectFile = XDocument.Load(projectFilepath[0]).Element(@"Peldevio.ApplicationFramework.Tool.Project");
            if (projectFile != null && projectFile.Element(@"Guid") != null)
            {
                return projectFile.Element(@"Guid")?.Attribute(@"Value")?.Value;
            }

            return null;
        }

        private bool ConvertScreenDesignerToolsProjectGuidNamespace(XAttribute attribute)
        {
            // Acts as an if statement: a null attribute gives false, and otherwise the body
            // returns or breaks on its first pass.
            while (attribute != null)
            {
                string version = attribute.Value;
                string[] splitVersion = version.Split(':');
                if (!needConvertVersion.Contains(splitVersion[0]))
                    break;
                return true;
            }
            return false;
        }
    }
}
