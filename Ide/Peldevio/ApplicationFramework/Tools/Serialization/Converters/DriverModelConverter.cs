/*
 * Finds project files in one directory whose embedded controller entries point at drivers that are
 * missing or out of date, and rewrites those entries to reference drivers in the installed driver
 * configuration folder. GetControllersToConvert must run first: it scans the top-level files that
 * match the brand's file extension, skips files that have no embedded controller elements or for
 * which IsOpcController holds, and queues the remaining paths in the shared ControllersToConvert
 * list. Convert then reloads each queued file, reads its row-type attribute to pick a driver
 * format, and lets UpdateDriverContent rewrite the path, progid and row-type attributes. It saves
 * only the files it touched and finally empties the queue.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Resources.Texts;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converts the embedded controllers of project files to the installed drivers.
    /// </summary>
    internal class DriverModelConverter : ControllerConverterBase
    {
        #region Private Members
        /// <summary>
        /// Resolved lazily, so the brand's file extension is only read when a directory is scanned.
        /// </summary>
        private readonly ILazy<IBrandService> m_BrandService;
        /// <summary>
        /// Supplies InstalledDriverConfigFolder, the root folder for every rewritten driver path
        /// and temp name.
        /// </summary>
        private readonly ILazy<IApplicationSettings> m_ApplicationSettingsService;
        /// <summary>
        /// Wraps directory listing so file discovery can be swapped out through the private
        /// constructor.
        /// </summary>
        private readonly IDirectoryWrapper m_DirectoryWrapper;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs a new instance of <see cref="DriverModelConverter"/>.
        /// </summary>
        public DriverModelConverter()
            : this(ServiceContainerCF.GetServiceLazy<IBrandService>(),
                   ServiceContainerCF.GetServiceLazy<IApplicationSettings>(),
                   ServiceContainerCF.GetServiceLazy<IControllerManagerServiceCF>(),
                   new DirectoryWrapper())
        {
        }

        /// <summary>
        /// Takes every dependency explicitly; the public constructor forwards services from
        /// ServiceContainerCF and a new DirectoryWrapper.
        /// </summary>
        private DriverModelConverter(ILazy<IBrandService> brandService,
                                     ILazy<IApplicationSettings> applicationSettingsService,
                                     ILazy<IControllerManagerServiceCF> controllerManagerService,
                                     IDirectoryWrapper directoryWrapper)
            : base(controllerManagerService)
        {
            m_BrandService = brandService;
            m_ApplicationSettingsService = applicationSettingsService;
            m_DirectoryWrapper = directoryWrapper;
        }
        #endregion

        #region Converter
        /// <summary>
        /// Relies on GetControllersToConvert having filled ControllersToConvert; with an empty
        /// queue it does nothing but reset the list.
        /// </summary>
        public override void Convert()
        {
            foreach (string controller in ControllersToConvert)
            {
                // The file is loaded again here, so changes made to it after the scan are picked
                // up.
                var xDocument = XDocument.Load(controller, LoadOptions.SetLineInfo);
                var selectEmbeddedControllerElements = XmlTraverserHelper.GetElements(xDocument,
                    BackwardsConvertionConstants.nameSpaceOfControllerServices,
                    BackwardsConvertionConstants.elementOfControllerServices,
                    BackwardsConvertionConstants.elementOfEmbeddedControllers);
                var driverFormat = GetDriverFormat(selectEmbeddedControllerElements);

                // Relational entries keep the driver path in a separate attribute; for the other
                // formats the progid attribute is used both as the path source and as the version.
                var attributeName = DriverFormat.Relational == driverFormat
                    ? BackwardsConvertionConstants.PropertyNameOfprogIdAttribute
                    : BackwardsConvertionConstants.PropertyNameOfprogid;

                // GetAttributes yields one entry per element, and FirstOrDefault takes only the
                // first element's attribute, so a first element without the attribute gives null
                // here even if later elements have it.
                var progIdAttribute = GetAttributes(selectEmbeddedControllerElements, attributeName).FirstOrDefault()?.Value;

                var progId = GetAttributes(selectEmbeddedControllerElements,
                    BackwardsConvertionConstants.PropertyNameOfprogid).FirstOrDefault()?.Value;

                // Without a path value there is nothing to map, so the file is neither changed nor
                // saved.
                if (!string.IsNullOrEmpty(progIdAttribute))
                {
                    UpdateDriverContent(selectEmbeddedControllerElements, progIdAttribute, driverFormat, progId);
                    xDocument.Save(controller);
                }
            }
            // The queue is replaced rather than cleared, so the next scan starts empty even if a
            // save above threw partway through.
            ControllersToConvert = new List<string>();
        }

        /// <summary>
        /// Retrieves the controllers from the directory that requires conversion.
        /// This method does not search the subdirectories.
        /// </summary>
        /// <param name="directoryPath">A path within the directory to search for conversion.</param>
        public void GetControllersToConvert(string directoryPath)
        {
            // directoryPath may be a file path; only its containing directory is searched.
            foreach (var controller in GetAllGdedFilesInDirectory(directoryPath))
            {
                var embeddedControllers = controller.Value;
                bool requiresConversion;

                if (GetDriverFormat(embeddedControllers) == DriverFormat.Relational)
                {
                    var progIdAttribute = GetAttributes(embeddedControllers,
                            BackwardsConvertionConstants.PropertyNameOfProgId).FirstOrDefault()?.Value;
                    var version = GetAttributes(embeddedControllers,
                            BackwardsConvertionConstants.PropertyNameOfprogid).FirstOrDefault()?.Value;

                    // A relational entry needs conversion when no controller is registered for its
                    // path, or when its stored version differs from GetCompatibleGde. A null
                    // version against a non-null compatible value counts as different.
                    requiresConversion = m_ControllerService.Value.GetGEN2Controller(progIdAttribute) == null ||
                        !string.Equals(version, m_ControllerService.Value.GetCompatibleGde(progIdAttribute));
                }
                else
                {
                    // Non-relational entries qualify only if they have a progid, no protocol is
                    // registered for it, and a controller exists under the derived temp name in
                    // the installed folder.
                    var progIdValue = GetAttributes(embeddedControllers, BackwardsConvertionConstants.PropertyNameOfprogid).FirstOrDefault()?.Value;
                    var tempName = progIdValue == null ? null : GetTempName(progIdValue);

                    requiresConversion = progIdValue != null &&
                        m_ControllerService.Value.GetControllersProtocol(progIdValue) == null &&
                        m_ControllerService.Value.GetGEN2Controller(tempName) != null;
                }

                if (requiresConversion)
                {
                    // The key is the full file path, which is exactly what Convert later loads and
                    // saves.
                    ControllersToConvert.Add(controller.Key);
                }
            }
        }

        /// <summary>
        /// Reads the row type from the first element only.
        /// </summary>
        private DriverFormat GetDriverFormat(IEnumerable<XElement> selectEmbeddedControllerElements)
        {
            var driversFormat = GetAttributes(selectEmbeddedControllerElements, BackwardsConvertionConstants.PropertyNameOfEMBEDDEDCONTROLLERrowType).FirstOrDefault()?.Value;

            // If the attribute is missing or does not parse, TryParse leaves the default enum
            // value, so such entries fall to whatever member has value zero. Parsing is
            // case-sensitive here.
            Enum.TryParse(driversFormat, out DriverFormat driverFormat);

            return driverFormat;
        }

        private Dictionary<string, IReadOnlyList<XElement>> GetAllGdedFilesInDirectory(string directoryPath)
        {
            var directory = Path.GetDirectoryName(directoryPath);
            // The search pattern is FilePattern followed by the brand's extension, for example
            // FilePattern + ".ext".
            var files = m_DirectoryWrapper.GetFiles(directory, BackwardsConvertionConstants.FilePattern + m_BrandService.Value.FileExtension, SearchOption.TopDirectoryOnly);

            var embeddedControllers = new Dictionary<string, IReadOnlyList<XElement>>();
            foreach (var file in files)
            {
                var embeddedController = XmlTraverserHelper.GetElements(XDocument.Load(file, LoadOptions.SetLineInfo),
                BackwardsConvertionConstants.nameSpaceOfControllerServices,
                BackwardsConvertionConstants.elementOfControllerServices,
                BackwardsConvertionConstants.elementOfEmbeddedControllers).ToList().AsReadOnly();

                // Files without embedded controller elements are ignored; OPC controllers are
                // excluded as well.
                if (embeddedController != null && embeddedController.Any())
                {
                    if (!IsOpcController(embeddedController))
                    {
                        embeddedControllers.Add(file, embeddedController);
                    }
                }

            }
            return embeddedControllers;
        }

        private void UpdateDriverContent(IEnumerable<XElement> selectEmbeddedControllerElements, string progidAttributeValue, DriverFormat driversTypeValue, string progidValue)
        {
            // Looks up the driver under the same file name, but inside the installed driver config
            // folder rather than at the stored path.
            var progIdControllerHasSaved = m_ControllerService.Value.GetGEN2Controller(
                GetDirectoryForUserControllerPath(progidAttributeValue));

            var progIdSelected = progIdControllerHasSaved != null ? progIdControllerHasSaved.ProgId : "";

            // True when an installed relational driver exists but its ProgId differs from the
            // progid stored in the file.
            var versionDiffersFromSaved =
                driversTypeValue == DriverFormat.Relational && progIdControllerHasSaved != null
                    && !string.Equals(progIdControllerHasSaved.ProgId, progidValue);

            // True when the driver exists in the installed folder but not at the path the file
            // currently stores, meaning the path must be redirected.
            var controllerManagerContainsUpdatedDriver =
                driversTypeValue == DriverFormat.Relational && m_ControllerService.Value.GetGEN2Controller(
                    GetDirectoryForUserControllerPath(progidAttributeValue)) != null &&
                        m_ControllerService.Value.GetGEN2Controller(progidAttributeValue) == null;

            // A driver that is found but reports an empty ProgId is treated as not installed, and
            // the conversion of this file stops with an exception.
            if (progIdControllerHasSaved != null && driversTypeValue == DriverFormat.Relational)
            {
                if (string.Equals(progIdSelected, ""))
                {
                    throw new GdeIsMissingException(TextsIde.GdeIsNotInstalled);
                }
            }

            if (controllerManagerContainsUpdatedDriver)
            {
                // Redirects the stored path to the installed folder; the progid is refreshed from
                // that same lookup.
                UpdateHasDriverFileName(selectEmbeddedControllerElements, GetDirectoryForUserControllerPath(progidAttributeValue));
            }
            if (versionDiffersFromSaved)
            {
                UpdateVersionForUserControllers(selectEmbeddedControllerElements, progIdSelected);
            }
            // Either relational update finishes the job; the temp-name mapping below is only for
            // non-relational formats.
            if (controllerManagerContainsUpdatedDriver || versionDiffersFromSaved)
            {
                return;
            }

            if (driversTypeValue != DriverFormat.Relational)
            {
                // Replaces the progid with its temp path, for example "Pump.2" becomes
                // InstalledDriverConfigFolder\Pump.tmp.
                progidAttributeValue = GetTempName(progidAttributeValue);
                var installedController = m_ControllerService.Value.GetGEN2Controller(progidAttributeValue);
                if (installedController != null)
                {
                    // Converting also switches the row type to Relational, so a later scan treats
                    // the entry as relational.
                    UpdateHasDriverFileName(selectEmbeddedControllerElements, progidAttributeValue);
                    UpdateVersionForUserControllers(selectEmbeddedControllerElements, installedController.ProgId);
                }
            }
        }

        /// <summary>
        /// Keeps only the file name and moves it under the installed folder, for example
        /// C:\old\drv.xml becomes InstalledDriverConfigFolder\drv.xml. A null input gives an empty
        /// string, not a path.
        /// </summary>
        private string GetDirectoryForUserControllerPath(string fileValue)
        {
            return fileValue == null ? string.Empty : Path.Combine(m_ApplicationSettingsService.Value.FolderInfo.InstalledDriverConfigFolder,
                   Path.GetFileName(fileValue));
        }

        private string GetTempName(string progIdValue)
        {
            // Everything after the first dot is dropped, so any version suffix in the progid does
            // not reach the temp name.
            progIdValue = progIdValue.Split('.')[0];
            var tempName = Path.Combine(m_ApplicationSettingsService.Value.FolderInfo.InstalledDriverConfigFolder, progIdValue.ReplaceCaseInsensitive("LIB$", string.Empty)) + ".tmp";
            return tempName;
        }

        private string GetModelCfgValue(string modelCfgValue)
        {
            modelCfgValue = Path.GetFileNameWithoutExtension(modelCfgValue);
            return modelCfgValue.ReplaceCaseInsensitive("CPCTRLC$DRI$", "DRTE$DEC_") + "$" + modelCfgValue.ReplaceCaseInsensitive("CPCTRLC$DRI$", "DRTE$DEC_") + ".cfg";
        }

        private void UpdateHasDriverFileName(IEnumerable<XElement> selectEmbeddedControllerElements, string newValue)
        {
            // Writes the new path, the ProgId looked up for that path, and the Relational row
            // type. All three are written together so the entry stays consistent with itself.
            SetAttributeValue(selectEmbeddedControllerElements, BackwardsConvertionConstants.PropertyNameOfprogIdAttribute, newValue);
            SetAttributeValue(selectEmbeddedControllerElements, BackwardsConvertionConstants.PropertyNameOfprogid, GetProgId(newValue));
            SetAttributeValue(selectEmbeddedControllerElements, BackwardsConvertionConstants.PropertyNameOfEMBEDDEDCONTROLLERrowType, DriverFormat.Relational.ToString());
        }

        private void UpdateGdeDocumentationAttribute(IEnumerable<XElement> selectEmbeddedControllerElements, string newValue)
        {
            SetAttributeValue(selectEmbeddedControllerElements, BackwardsConvertionConstants.PropertyNameOfDriverModelDescriptionAttribute, newValue);
            SetAttributeValue(selectEmbeddedControllerElements, BackwardsConvertionConstants.PropertyNameOfgdeDocumentationAttribute, string.Empty);
            SetAttributeValue(selectEmbeddedControllerElements, BackwardsConvertionConstants.PropertyNameOfEMBEDDEDCONTROLLERrowType, DriverFormat.Localized.ToString());
        }

        private void UpdateVersionForUserControllers(IEnumerable<XElement> selectEmbeddedControllerElements, string newValue)
        {
            // An empty ProgId is rejected, so an unresolved driver is never written into the file.
            if (string.IsNullOrEmpty(newValue))
            {
                throw new GdeIsMissingException(TextsIde.GdeIsNotInstalled);
            }

            SetAttributeValue(selectEmbeddedControllerElements, BackwardsConvertionConstants.PropertyNameOfprogid, newValue);
        }

        private string GetProgId(string progIdValue)
        {
            // Callers pass only paths whose GetGEN2Controller lookup has already returned a
            // controller, so the result is never null here.
            return m_ControllerService.Value.GetGEN2Controller(progIdValue).ProgId;
        }

        private IEnumerable<XAttribute> GetAttributes(IEnumerable<XElement> tagSections, string attribute)
        {
            // Matches attribute local names ignoring case and namespace. Elements that lack the
            // attribute yield null entries, which is why callers use ?.Value.
            return tagSections.Select(element => element.Attributes().FirstOrDefault(x => x.Name.LocalName.Equals(attribute, System.StringComparison.OrdinalIgnoreCase)));
        }
        #endregion
    }
}
