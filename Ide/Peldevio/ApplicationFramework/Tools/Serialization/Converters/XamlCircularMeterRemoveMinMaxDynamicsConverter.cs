/*
 * Strips bindings and limit sub-properties from CircularMeter controls in Xaml documents, but only
 * for projects that target Windows CE. ConvertTerminal reads the first .neoproj file in the
 * project folder and stores in isWCE whether its CurrentTargetPlatform setting is WindowsCE.
 * ConvertXaml consults that flag, so it must run after ConvertTerminal on the same instance. For
 * each CircularMeter, it removes the bound children under EPropertyname.Value/EPropertyname, then
 * drops the DynamicsContentID, DynamicsID, TextFormat, Maximum, Minimum and TextValue property
 * elements. Project files are found through DirectoryHelper and loaded through the serializer
 * factory's XDocument loader, both supplied by the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Removes attributes Maximum, Minimum, DynamicsContentID, DynamicsID, TextValue from Controls.Controls.CircularMeter elements.
    /// </summary>
    [XmlConverterVersion("2.45.10291")]
    internal sealed class XamlCircularMeterRemoveMinMaxDynamicsConverter : XamlConverter
    {
        #region constants ---------------------------------------------------------------------------------------------

        private const string controlsControlsNamespace = @"Peldevio.ApplicationFramework.Controls.Controls";
        private const string controlsAssembly = @"Controls";
        private const string circularMeterType = @"CircularMeter";
        private const string currentTargetPlatformSetting = @"CurrentTargetPlatform";
        private const string wceTargetPlatform = @"WindowsCE";
        private const string projectExtension = @".neoproj";

        #endregion constants

        #region private members ---------------------------------------------------------------------------------------

        /// <summary>
        /// Value is read only in LoadProjectXmlFileFromPath, so the factory is needed only when a
        /// project file is actually found.
        /// </summary>
        private readonly ILazy<IObjectSerializerFactoryIde> objectSerializerFactory;
        private readonly DirectoryHelper directoryHelper;

        #endregion private members

        #region private variables -------------------------------------------------------------------------------------

        /// <summary>
        /// Refreshed on each ConvertTerminal call and read by ConvertXaml; it stays false until
        /// ConvertTerminal has run.
        /// </summary>
        private bool isWCE;

        #endregion private variables


        #region constructors ------------------------------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the XamlCircularMeterRemoveMinMaxDynamicsConverter class. 
        /// </summary>
        public XamlCircularMeterRemoveMinMaxDynamicsConverter()
            : this(ServiceContainerCF.GetServiceLazy<IObjectSerializerFactoryIde>(), new DirectoryHelper())
        {
        }

        /// <summary>
        /// Initializes a new instance of the XamlCircularMeterRemoveMinMaxDynamicsConverter class. 
        /// </summary>
        public XamlCircularMeterRemoveMinMaxDynamicsConverter(
            ILazy<IObjectSerializerFactoryIde> objectSerializerFactory, DirectoryHelper directoryHelper)
        {
            // The parameterless constructor passes the IObjectSerializerFactoryIde obtained from
            // ServiceContainerCF and a new DirectoryHelper; this overload lets callers supply
            // their own.
            this.objectSerializerFactory = objectSerializerFactory;
            this.directoryHelper = directoryHelper;
        }

        #endregion constructors


        /// <summary>
        /// Makes no change to Terminal files and always reports success; its only effect is
        /// refreshing isWCE for the Xaml pass.
        /// </summary>
        protected override bool ConvertTerminal(string folderPath)
        {
            // Check for Windows CE platform.
            isWCE = IsWceTarget(folderPath);

            return true;
        }

        /// <summary>
        /// For projects not targeting Windows CE, every document is reported as converted without
        /// edits.
        /// </summary>
        protected override bool ConvertXaml(XDocument document)
        {
            // Only convert if targetting Windows CE platform.
            if (isWCE)
                return UpdateCircularMeterElements(document);

            return true;
        }

        /// <summary>
        /// Query if the given path contains WCE as target platform.
        /// </summary>
        private bool IsWceTarget(string folderPath)
        {
            // Any missing piece, whether an empty path, no project file, no CurrentTargetPlatform
            // element or no Value attribute, counts as not Windows CE.
            if (string.IsNullOrEmpty(folderPath))
                return false;

            XDocument projectXml = LoadProjectXmlFileFromPath(folderPath);
            if (projectXml == null)
                return false;

            // XDocument.Element matches only the root, so the project file's root element must be
            // named Settings for the platform to be found.
            var settingsElement = projectXml.Element("Settings");
            var currentTargetPlatformElement = settingsElement != null ? settingsElement.Element(currentTargetPlatformSetting) : null;

            if (currentTargetPlatformElement == null)
                return false;

            var valueAttribute = currentTargetPlatformElement.Attribute("Value");

            if (valueAttribute == null)
                return false;

            // The comparison is ordinal and case-sensitive, so "windowsce" would not match.
            return valueAttribute.Value.Equals(wceTargetPlatform);
        }

        private XDocument LoadProjectXmlFileFromPath(string folderPath)
        {
            // When several project files exist, only the first one returned for the *.neoproj
            // pattern is read.
            string[] projectFiles = directoryHelper.GetFiles(folderPath, "*" + projectExtension);
            if (projectFiles.Any() == false)
                return null;

            var projectPath = projectFiles.FirstOrDefault();
            return objectSerializerFactory.Value.GetXDocumentLoader().Load(projectPath);
        }

        private bool UpdateCircularMeterElements(XDocument document)
        {
            var circularMeterXElementName =
                GetFullXamlTypeName(controlsControlsNamespace, controlsAssembly, circularMeterType);

            // The matches are copied into a list before any removal, so edits made inside the loop
            // do not disturb the query.
            var circularMeterElements =
                document.Descendants(circularMeterXElementName)
                    .ToList();

            if (circularMeterElements.Count == 0)
                return true;

            // Returns true when there are no meters at all, but false when meters exist and none
            // has a Value/EPropertyname element with children.
            var hadChange = false;

            foreach (var circularMeterElement in circularMeterElements)
            {
                var bindingElements = FindBoundPropertiesOnViewElement(circularMeterElement);
                if (bindingElements == null)
                    continue;

                // The Where filters a copied list, so detaching elements while it is enumerated
                // does not disturb the iteration.
                bindingElements.Each(e => e.Remove());

                // Sub-property cleanup runs for every meter that passed the check above, even when
                // no child actually carried BindingItemType.
                RemoveEmptySubPropertyElements(circularMeterElement);

                hadChange = true;
            }

            return hadChange;
        }

        /// <summary>
        /// Finds all elements with a binding. 
        /// </summary>
        private IEnumerable<XElement> FindBoundPropertiesOnViewElement(XElement viewElement)
        {
            // Find the CircularMeter.Value element
            var valuePropertyElement = viewElement.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("EPropertyname.Value"));
            // Element names are matched by local name only, so any namespace on
            // EPropertyname.Value is accepted; only the first matching child is used.
            if (valuePropertyElement == null)
                return null;

            // Find its child Property elements
            var propertyElements = valuePropertyElement.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("EPropertyname"));
            // The children are copied into a list, so the lazy Where returned below filters a
            // snapshot; a child counts as bound when any of its attributes has the local name
            // BindingItemType.
            var childrenElements = propertyElements != null ? propertyElements.Elements().ToList() : null;

            // Return if there aren't any bindings
            if (childrenElements == null || childrenElements.Count <= 0)
                return null;

            // Return only the elements with a binding
            return childrenElements.Where(e => e.Attributes().Any(a => a.Name.LocalName.Equals("BindingItemType")));
        }

        /// <summary>
        /// Removes sub-property elements on view element. Sub-property elements are
        /// DynamicsContentID, DynamicsID, TextFormat, Maximum, Minimum, TextValue from Controls.Controls.CircularMeter elements
        /// </summary>
        private void RemoveEmptySubPropertyElements(XElement circularMeterElement)
        {
            // Get all sub-property elements
            var subPropertyElements =
                circularMeterElement.Elements()
                    .Where(e => 
                        e.Name.LocalName.Equals("EPropertyname.DynamicsContentID") ||
                        e.Name.LocalName.Equals("EPropertyname.DynamicsID") ||
                        e.Name.LocalName.Equals("EPropertyname.TextFormat") ||
                        e.Name.LocalName.Equals("EPropertyname.Maximum") ||
                        e.Name.LocalName.Equals("EPropertyname.Minimum") ||
                        e.Name.LocalName.Equals("EPropertyname.TextValue")
                    )
                    .ToList();

            if (subPropertyElements.Count <= 0)
                return;

            // Remove empty prop element
            foreach (var propElm in subPropertyElements)
            {
                // Each matched element is removed whatever its content; the list was built first,
                // so removal does not disturb the Elements query.
                propElm.Remove();
            }
        }
    }
}
