/*
 * Migrates project XAML and controller XML files to newer formats. The internal IXamlConverter
 * edits the context's XDocument in place. It first rewrites attribute values that name the QR code
 * control in the Controls assembly, then renames control elements found under MassiveRefresh_2_0.
 * The two abstract controller converters share one list of controller file paths. The
 * native-to-generic subclass fills that list by reading controller file paths from the project
 * document and loading each file, and IsConversionNeeded reports whether the list has any entry.
 * Reads and writes of controller attributes go through XmlTraverserHelper, which picks the
 * DataSourceContainer elements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Works only through Convert, which changes context.XmlDocument in place and gives nothing
    /// back to the caller.
    /// </summary>
    internal class UpdateQRCodeControlsAssemblyName : IXamlConverter
    {
        private const string AssemblyNameReplacementStringFrom = "assembly=Controls";

        private const string XmlNamespaceToFindReplaceFrom = "ElementCanvas";
        private const string XmlNamespaceReplaceFrom = "QRCodeControl";

        private const string AssemblyNameReplacementStringTo = "assembly=QRCodeControl";

        /// <summary>
        /// Matched as a substring against element namespace names. A matching descendant is moved
        /// to NamespaceReplaceTo and keeps only its local name.
        /// </summary>
        private const string NamespaceToFindReplaceFrom = "clr-namespace:Peldevio.ApplicationFramework.Controls.Screen;assembly=Controls";
        private const string NamespaceReplaceTo = "clr-namespace:Peldevio.ApplicationFramework.CustomerExtensions.QRCodeGen.QRCodeControl;assembly=QRCodeControl";

        /// <summary>
        /// Still names the old assembly. The attribute rewrite swaps its assembly part before use,
        /// so the written text ends in "assembly=QRCodeControl}" followed by QRCodeControl.
        /// </summary>
        private const string XmlNamespaceToFindReplaceTo = "{clr-namespace:Peldevio.ApplicationFramework.CustomerExtensions.QRCodeGen.QRCodeControl;assembly=Controls}";

        private const string FixAttributeNameFrom = "{clr-namespace:Peldevio.ApplicationFramework.CustomerExtensions.QRCodeGen.QRCodeControl;assembly=Controls}QRCodeControl";

        public void Convert(XamlConversionContext context)
        {
            ReplaceAssemblyNameToQRCodeControl(context.XmlDocument);
        }

        /// <summary>
        /// Attribute values are rewritten before elements are renamed. The loop reads only
        /// attribute values and never changes element names, so running this pass first does not
        /// change which elements the second pass finds.
        /// </summary>
        private bool ReplaceAssemblyNameToQRCodeControl(XDocument document)
        {
            foreach (XAttribute xAttribute in document.Descendants().Attributes())
            {
                // Attribute values can hold the expanded form of the old element name, for example
                // "{clr-namespace:...QRCodeControl;assembly=Controls}QRCodeControl". The value is
                // rewritten to the same type name in the new assembly
                // "{clr-namespace:...QRCodeControl;assembly=QRCodeControl}QRCodeControl".
                if (xAttribute.Value.Contains(FixAttributeNameFrom))
                {
                    xAttribute.Value = xAttribute.Value.Replace(FixAttributeNameFrom, XmlNamespaceToFindReplaceTo.Replace(AssemblyNameReplacementStringFrom, AssemblyNameReplacementStringTo) + XmlNamespaceReplaceFrom);
                }
            }

            return HandleControlElements(document);
        }

        /// <summary>
        /// Returns true when at least one element was renamed, and false when nothing under
        /// MassiveRefresh_2_0 matched.
        /// </summary>
        private bool HandleControlElements(XDocument document)
        {
            bool changed = false;
            var xmlns = (XNamespace)"http://schemas.microsoft.com/winfx/2006/xaml";
            var cdl = (XNamespace)"http://schemas.microsoft.com/winfx/2008/xaml";

            // Only children of FrameworkElement elements in the 2006 XAML namespace count here, and only when
            // they sit beneath MassiveRefresh_2_0 in the 2008 namespace. Control elements anywhere
            // else in the document are left as they are.
            IEnumerable<XElement> controlElements = document.Descendants(cdl + "MassiveRefresh_2_0").Descendants(xmlns + "FrameworkElement").Elements();
            foreach (var element in controlElements)
            {
                if (element != null)
                {
                    // The test is Contains, not equality, so any namespace name that merely
                    // includes the old clr-namespace string is also treated as a QR code control.
                    if (element.Name.NamespaceName.Contains(NamespaceToFindReplaceFrom))
                    {
                        // The element itself gets the bare name QRCodeControl with an empty
                        // namespace, whatever its local name was before. Only its descendants are
                        // moved to the new clr-namespace.
                        HandleNamespace(element, XmlNamespaceReplaceFrom);

                        //Now we also need to replace the Namespaces that contains NamespaceToFindReplaceFrom.
                        ReplaceNamespace(element, NamespaceToFindReplaceFrom, NamespaceReplaceTo);
                        changed = true;
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Each matching descendant keeps its local name and gets the new namespace. For example, a
        /// child named Foo in the old namespace becomes Foo in the QRCodeControl assembly
        /// namespace. The element passed in is not itself renamed.
        /// </summary>
        private void ReplaceNamespace(XElement xmlElement, string namespaceToFind, string namespaceToReplace)
        {
            foreach (var containsElement in xmlElement.Descendants().Where(x => x.Name.NamespaceName.Contains(namespaceToFind)))
            {
                if (containsElement != null)
                {
                    if (containsElement.Name.NamespaceName.Contains(namespaceToFind))
                    {
                        containsElement.Name = XNamespace.Get(namespaceToReplace) + containsElement.Name.LocalName;
                    }
                }
            }
        }

        private void HandleNamespace(XElement element, string namespaceToReplace)
        {
            // The implicit string-to-XName conversion produces a name with no namespace, so
            // namespaceToReplace is used here as a local name.
            element.Name = namespaceToReplace;
        }
    }
}

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    public abstract class ControllerNativeToGenericConverterBase : ControllerConverterBase
    {
        #region Constructors
        protected ControllerNativeToGenericConverterBase(ILazy<IControllerManagerServiceCF> controllerService)
            : base(controllerService)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Scans only. It adds paths to ControllersToConvert and never removes any, so calling it
        /// twice can add the same file twice. The project file's directory is used as the base for
        /// the relative controller paths.
        /// </summary>
        public void FindNativeControllersToConvert(string projectPath, XDocument projectDocument)
        {
            string projectFolder = Path.GetDirectoryName(projectPath);
            string[] controllerFiles = GetProjectControllerFiles(projectFolder, projectDocument);

            foreach (string controllerFile in controllerFiles)
            {
                // XDocument.Load throws if a listed file is missing or is not well-formed XML.
                // Nothing here catches that, so the scan stops at that file.
                XDocument controllerXMLDocument = XDocument.Load(controllerFile);

                // Request for Enhancement #467888
                // 
                // Only add the controller to the conversion list if:
                //   - this is not an OPC controller; and
                //   - the predecessor ProgId for this Controller is a native controller ProgId 
                //     (i.e. it doesn't already have a generic controller ProgId in it)
                //
                if ((GetAttributeValue(controllerXMLDocument, DriverAttributeName) !=
                    ToolsAssemblyName + "." + OpcClientNamespace) &&
                    (!string.IsNullOrEmpty(m_ControllerService.Value.GetProgIdFromNativePredecessorProgId(GetAttributeValue(controllerXMLDocument, DriverFormatAttributeName)))))
                {
                    ControllersToConvert.Add(controllerFile);
                }
            }
        }

        /// <summary>
        /// Hides the base method of the same signature. It passes the literal "DataSourceType", the
        /// same text as the base class's private constant. A missing attribute gives an empty
        /// string, never null.
        /// </summary>
        protected new string GetAttributeValue(XDocument controllerDocument, string attributeName)
        {
            var elements = XmlTraverserHelper.GetConvertedElements(
                controllerDocument,
                DataSourceContainerTypeName,
                attributeName,
                "DataSourceType");

            XAttribute xmlAttr = GetAttributeValue(elements, attributeName);

            return xmlAttr?.Value ?? string.Empty;
        }

        protected new void SetAttributeValue(IEnumerable<XElement> elements, string attributeName, string attributeValue)
        {
            elements.ToList().ForEach(element => element.SetAttributeValue(attributeName, attributeValue));
        }

        protected new bool IsNullOrEmpty(string value)
        {
            return value == null ||
                   value.Equals(string.Empty);
        }

        /// <summary>
        /// Private and hiding the base version, so FindNativeControllersToConvert uses this query,
        /// which looks for TagProviders elements in place of PersistentController. The element
        /// names are unqualified, so only elements with no namespace match. First throws when a
        /// selected element has no Path attribute.
        /// </summary>
        private new string[] GetProjectControllerFiles(string projectFolder, XDocument document)
        {
            return document
                .Descendants("TagProviders")
                .Where(x => x.Attributes().Any(a => a.Value == "Peldevio.ApplicationFramework.Tools.TagProviderService"))
                .Descendants("TagProviders")
                .Select(x => x.Attributes("Path").First())
                .Select(x => Path.Combine(projectFolder, x.Value))
                .ToArray();
        }
        #endregion
    }
}

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    public abstract class ControllerConverterBase : XamlConverter
    {
        #region Constants
        protected const string DriverAttributeName = "Driver";
        protected const string DriverFormatAttributeName = "DriverFormat";
        protected const string DriverInitializationStringAttributeName = "DriverInitializationString";
        protected const string ToolsAssemblyName = "ToolsCF";
        protected const string OpcClientNamespace = "Peldevio.ApplicationFramework.Tools.OpcClient";
        protected const string DataSourceContainerTypeName = "DataSourceContainer";
        private const string DataSourceTypeAttributeName = "DataSourceType";
        #endregion

        #region Fields
        /// <summary>
        /// The controller service.
        /// </summary>
        protected ILazy<IControllerManagerServiceCF> m_ControllerService;
        private IList<string> m_ControllersToConvert;
        #endregion

        #region Properties
        /// <summary>
        /// The setter can replace the whole list. IsConversionNeeded then reads the Count of
        /// whatever list was set.
        /// </summary>
        public IList<string> ControllersToConvert
        {
            get { return m_ControllersToConvert; }
            set { m_ControllersToConvert = value; }
        }

        public bool IsConversionNeeded
        {
            get { return ControllersToConvert.Count > 0; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Base Controller Converter
        /// </summary>
        /// <param name="controllerService">The Controller Service.</param>
        protected ControllerConverterBase(ILazy<IControllerManagerServiceCF> controllerService)
        {
            m_ControllerService = controllerService;
            // Starts empty, so IsConversionNeeded is false until a scan adds a path.
            ControllersToConvert = new List<string>();
        }
        #endregion

        #region Methods
        public abstract void Convert();

        protected string GetAttributeValue(XDocument controllerDocument, string attributeName)
        {
            var elements = XmlTraverserHelper.GetConvertedElements(
                controllerDocument,
                DataSourceContainerTypeName,
                attributeName,
                DataSourceTypeAttributeName);

            XAttribute xmlAttr = GetAttributeValue(elements, attributeName);

            return xmlAttr?.Value ?? string.Empty;
        }

        /// <summary>
        /// For each element this takes its first attribute whose local name matches, ignoring case,
        /// or null when there is none. The outer FirstOrDefault then keeps only the first element's
        /// result. So an empty or null sequence gives null, and so does a first element without the
        /// attribute, even if later elements have it.
        /// </summary>
        protected XAttribute GetAttributeValue(IEnumerable<XElement> elements, string attributeName)
        {
            return (elements?.Select(element => element
                .Attributes()
                .FirstOrDefault(attribute => attribute.Name.LocalName.Equals(attributeName, StringComparison.OrdinalIgnoreCase))))
                .FirstOrDefault();
        }

        protected void SetAttributeValue(XDocument controllerDocument, string attributeName, string attributeValue)
        {
            var elements = XmlTraverserHelper.GetConvertedElements(
                controllerDocument,
                DataSourceContainerTypeName,
                attributeName,
                DataSourceTypeAttributeName);

            SetAttributeValue(elements, attributeName, attributeValue);
        }

        /// <summary>
        /// XElement.SetAttributeValue adds the attribute or overwrites it on every element. A null
        /// attributeValue removes the attribute instead. The name is unqualified, so the attribute
        /// is written with no namespace.
        /// </summary>
        protected void SetAttributeValue(IEnumerable<XElement> elements, string attributeName, string attributeValue)
        {
            elements.ToList().ForEach(element => element.SetAttributeValue(attributeName, attributeValue));
        }

        /// <summary>
        /// Gives the same result as string.IsNullOrEmpty. Whitespace-only text counts as not empty.
        /// </summary>
        protected bool IsNullOrEmpty(string value)
        {
            return value == null ||
                   value.Equals(string.Empty);
        }

        protected string[] GetProjectControllerFiles(string projectFolder, XDocument document)
        {
            return document
                .Descendants("PersistentController")
                .Where(x => x.Attributes().Any(a => a.Value == "Peldevio.ApplicationFramework.Tools.TagProviderService"))
                .Descendants("PersistentController")
                .Select(x => x.Attributes("Path").First())
                .Select(x => Path.Combine(projectFolder, x.Value))
                .ToArray();
        }

        /// <summary>
        /// Returns true when the DataSourceType attribute text equals the name of either
        /// DataSourceType.Native or DataSourceType.Opc. The check is an exact, case-sensitive
        /// match, and a missing attribute gives false.
        /// </summary>
        protected bool IsOpcController(IEnumerable<XElement> elements)
        {
            var xmlAttributeLegacy = GetAttributeValue(elements, DataSourceTypeAttributeName);

            return xmlAttributeLegacy?.Value == DataSourceType.Native.ToString() ||
                   xmlAttributeLegacy?.Value == DataSourceType.Opc.ToString();
        }
        #endregion
    }
}
