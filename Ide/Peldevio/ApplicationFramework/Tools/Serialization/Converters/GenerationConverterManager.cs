using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.Generation;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// This class handles upgrading of project files between different generations.
    /// A generation in this case means a set of different converters which would need to be run on a project file.
    /// </summary>
    public sealed class GenerationConverterManager
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(GenerationConverterManager));
        private readonly List<KeyValuePair<int, IGenerationConverter>> _converters;
        private readonly ILazy<IObjectSerializerFactoryIde> _objectSerializerFactoryService;

        private string _projectFilePath;

        /// <summary>
        /// Constructor with default converter list and services
        /// </summary>
        public GenerationConverterManager() : this(
            ServiceContainerCF.GetServiceLazy<IObjectSerializerFactoryIde>(),
            ServiceContainerCF.GetServiceLazy<IXmlConverterService>())
        {
        }

        /// <summary>
        /// This constructor is used for testing purposes.
        /// </summary>
        public GenerationConverterManager(
            ILazy<IObjectSerializerFactoryIde> objectSerializerFactoryService,
            ILazy<IXmlConverterService> xmlConverterService)
        {
            this._objectSerializerFactoryService = objectSerializerFactoryService;
            this._converters = new List<KeyValuePair<int, IGenerationConverter>>();
            AddConverter(new X2ToX3TerminalNameChangeConverter());
            AddConverter(new DriversNameChangeConverter());
            AddConverter(new ProjectFileConverter());
            AddConverter(new DeleteGenerated2xFilesConverter());
            AddConverter(new ScriptConverter3x());
            AddConverter(new WebServerConverter(new WebServerConverterFileAccess(), new PasswordValidator(), xmlConverterService));

            // Converters must run in ascending generation order, whatever order they were added in
            // above.
            _converters.Sort((a, b) => a.Key.CompareTo(b.Key));
        }

        /// <summary>
        /// Returns the generation number of the latest converter
        /// </summary>
        public int LatestConverterGeneration
        {
            // Throws if no converters are registered; the constructor always adds some.
            get { return _converters.OrderByDescending(c => c.Key).First().Key; }
        }

        public bool Upgrade(string projectFilePath)
        {
            bool returnValue = false;
            int numberOfGeneration = 0;
            // Loading first also checks that the file exists, throwing ArgumentException before
            // the generation is read.
            XDocument doc = LoadDocument(projectFilePath);
            // Get number of generation of an project file
            numberOfGeneration = GetProjectGeneration(projectFilePath);

            // Remember the project folder for error messages
            _projectFilePath = Path.GetDirectoryName(projectFilePath);

            // Call all of the modification APIs
            if (ConvertProjectFile(numberOfGeneration, projectFilePath, doc))
            {
                returnValue = true;
                // Saves only when some converter reported a change; an unchanged file is never
                // rewritten.
                doc?.Save(projectFilePath);
            }
            return returnValue;
        }

        /// <summary>
        /// Tests if an upgrade is needed.
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public bool IsUpgradeNeeded(string projectFilePath)
        {
            int fileGeneration = GetProjectGeneration(projectFilePath);

            // A project at or above the newest converter's generation needs no upgrade.
            return fileGeneration < LatestConverterGeneration;
        }

        public int GetProjectGeneration(string filename)
        {
            // Projects with no root children, no attributes or no GenerationNumber attribute count
            // as generation 2.
            var generation = 2;
             var xmlNode = _objectSerializerFactoryService.Value.GetSerializer(null, true).Load(filename)
                .DocumentElement;
            if (xmlNode == null || xmlNode.ChildNodes.Count == 0 ||
                xmlNode.ChildNodes[0].Attributes == null)
            {
                return generation;
            }
            const string GenerationNumber = "GenerationNumber";
            // Only the first child of the root element is checked for the generation number.
            foreach (XmlAttribute xmlNodeAttribute in xmlNode.ChildNodes[0].Attributes)
            {
                if (xmlNodeAttribute.Name == GenerationNumber)
                {
                    // On an unparsable value TryParse sets generation to 0, not back to 2, so
                    // every converter will run.
                    int.TryParse(xmlNodeAttribute.Value, out generation);
                    break;
                }
            }
            return generation;
        }

        /// <summary>
        /// Applies all of the converter classes to the project.
        /// </summary>
        /// <param name="generation"></param>
        /// <param name="projectFilePath"></param>
        /// <param name="doc">The document, only usable if the file is XML based</param>
        /// <returns>Returns true, if there was any modification to the project.</returns>
        private bool ConvertProjectFile(int generation, string projectFilePath, XDocument doc = null)
        {
            try
            {
                return UpgradeByConverters(generation,
                    converter => converter.Upgrade(projectFilePath, doc));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format(CultureInfo.InvariantCulture, "Error while converting {0}", _projectFilePath), ex);
                // Rethrows after logging so the caller sees the failure and Upgrade never saves a
                // partly converted document.
                throw;
            }
        }

        /// <summary>
        /// Calls the Upgrade-method on all IGenerationConverter instances.
        ///
        /// This version of Upgrade lets the caller decide, what is to be done via a delegate.
        /// </summary>
        /// <param name="generation"></param>
        /// <param name="doUpgrade"></param>
        /// <returns></returns>
        private bool UpgradeByConverters(int generation, Func<IGenerationConverter, bool> doUpgrade)
        {
            var result = false;

            foreach (var pair in _converters)
            {
                var prevGeneration = pair.Key;

                // Converters up to the project's generation have already been applied
                if (prevGeneration <= generation)
                    continue;

                var converter = pair.Value;

                try
                {
                    _logger.DebugFormat("Upgrading by {0}", converter.GetType().FullName);

                    // Every eligible converter runs even after one reports a change; the result is
                    // true if any of them did.
                    if (doUpgrade(converter))
                        result = true;
                }
                catch (Exception exception)
                {
                    _logger.Error(string.Format(CultureInfo.InvariantCulture, "Error while converting with {0}", converter.GetType().FullName),
                        exception);
                    // Logs which converter failed, then stops the remaining converters by
                    // rethrowing.
                    throw;
                }

            }
            return result;
        }

        /// <summary>
        /// Adds a converter.
        /// </summary>
        /// <param name="generationConverter"></param>
        private void AddConverter(IGenerationConverter generationConverter)
        {
            var generationNumber = GetGeneration(generationConverter);
            _converters.Add(new KeyValuePair<int, IGenerationConverter>(generationNumber, generationConverter));
        }

        /// <summary>
        /// Loads a project and returns its contents as a <see cref="XDocument"/>.
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">If the <paramref name="projectFilePath"/> is not found.</exception>
        private XDocument LoadDocument(string projectFilePath)
        {
            if (!File.Exists(projectFilePath))
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, TextsIde.ProjectFileMustExist, projectFilePath));

            var loader = _objectSerializerFactoryService.Value.GetXDocumentLoader();
            return loader.Load(projectFilePath);
        }

        /// <summary>
        /// Gets the generation number of the converter
        /// </summary>
        private int GetGeneration(IGenerationConverter converter)
        {
            // Only attributes declared on the converter class itself count; inherited ones are not
            // searched.
            var attributes = (GenerationNumberAttribute[])converter.GetType().GetCustomAttributes(typeof(GenerationNumberAttribute), false);

            if (!attributes.Any())
                throw new ArgumentException(@"Converter must be decorated with the attribute GenerationNumberAttribute.");

            // If several attributes were present, only the first returned one sets the generation.
            return attributes.First().Generation;
        }
    }
}
