namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Controls.Screen;

    /// <summary>
    /// Converts the contents of a WPF XAML file defining a TemplateScreen.
    /// </summary>
    [XmlConverterVersion("2.20.249.0")]
    public class TemplateScreenConverter : XamlConverter
    {
        #region Member Data

        /// <summary>
        /// Qualified XAML name of the screen window element, built from its type's namespace,
        /// assembly and name so it tracks the type if it moves.
        /// </summary>
        private readonly XName m_ScreenTypeName;
        private readonly string m_ScreenNamespace;
        private readonly string m_ScreenAssemblyName;
        private readonly string m_ScreenName;
        private readonly string m_ContractNamespace;
        private readonly string m_ContractAssemblyName;
        private readonly string m_ContractName;
        private readonly string m_RenderModeProperty;

        /// <summary>
        /// Serves as the contract type name and as the property suffix of the wrapper element,
        /// giving "&lt;ScreenWindow&gt;.TemplateScreen".
        /// </summary>
        private const string m_Contract = "TemplateScreen";
        /// <summary>
        /// Set by XamlClasses and read by ConvertContract, so the two must run in that order within
        /// one conversion; it carries state between calls on the same instance.
        /// </summary>
        private XElement m_Contractnode;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs the converter.
        /// </summary>
        public TemplateScreenConverter()
        {
            m_ScreenName = typeof(ScreenWindow).Name;
            m_ScreenNamespace = typeof(ScreenWindow).Namespace;
            m_ScreenAssemblyName = typeof(ScreenWindow).Assembly.GetName().Name;
            m_ScreenTypeName = GetFullXamlTypeName(m_ScreenNamespace, m_ScreenAssemblyName, m_ScreenName);

            m_ContractNamespace = typeof(TemplateScreen).Namespace;
            m_ContractAssemblyName = typeof(TemplateScreen).Assembly.GetName().Name;
            m_ContractName = m_Contract;
            m_RenderModeProperty = "RenderModes";
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Converts the XAML contents of a TemplateScreen: removes the x:Class attribute,
        /// adds the :TemplateScreen contract,and updates the RenderModes.
        /// </summary>
        /// <param name="document">The content of the document to convert</param>
        /// <returns>True if successful, false otherwise</returns>
        protected override bool ConvertXaml(XDocument document)
        {
            string classname;
            // A false result here means the document has no screen window element or no x:Class on
            // it, and the conversion fails.
            if (!XamlClasses(document, out classname))
            {
                return false;
            }

            // Don't convert if classname is empty
            if (string.IsNullOrEmpty(classname) || classname == CSharpCodeBehind.RemoveAttributeComment)
            {
                // Return Success; i.e. nothing to convert
                return true;
            }

            // Update the xaml
            return ConvertContract(document, classname);
        }

        #endregion

        #region Private methods

        /// <summary>
        ///   Removes the x:Class attribute.
        /// </summary>
        /// <param name="document">The document to search.</param>
        /// <param name="classname">out the result of the removed class attribute.</param>
        /// <returns>True on success, otherwise false.</returns>
        private bool XamlClasses(XDocument document, out string classname)
        {
            // Assigned before any early return because out parameters must be set on every path.
            classname = string.Empty;

            // Approach: Need to find node Window: find the first case that matches Window
            m_Contractnode = document.Descendants(m_ScreenTypeName).FirstOrDefault();

            //first element, Window, has no name match ScreenWindow
            if (m_Contractnode == null)
            {
                return false;
            }

            // Get class string value
            var classAttribute = m_Contractnode.Attribute(m_XClassName);
            if (classAttribute == null)
            {
                return false;
            }

            //Set out attribute
            classname = classAttribute.Value;
            // Removed from the window before the caller decides anything, so even an empty or
            // comment-marker class name leaves the document without x:Class.
            classAttribute.Remove();

            return true;
        }

        /// <summary>
        ///   Convert the xaml document to have a TemplateScreen:TemplateScreen contract.
        /// </summary>
        /// <param name="document">The xml document</param>
        /// <param name="classname">The class name of the document</param>
        /// <returns>True on success, otherwise false.</returns>
        private bool ConvertContract(XDocument document, string classname)
        {
            string namespacePrefix;
            string xmlNamespace;
            AddNamespace(document, typeof(TemplateScreen), out namespacePrefix, out xmlNamespace);
            // An empty prefix means the contract namespace could not be registered, so no element
            // is added.
            if (string.IsNullOrEmpty(namespacePrefix))
            {
                return false;
            }

            // Generate XAML namespaces
            XName xContract = GetFullXamlTypeName(m_ContractNamespace, m_ContractAssemblyName, m_ContractName);

            // Property-element syntax: string.Format on an XName gives
            // "{ns}ScreenWindow.TemplateScreen", so the wrapper lands in the same XML namespace as
            // the window.
            var defaulttemplate = new XElement(string.Format("{0}.{1}", m_ScreenTypeName, m_ContractName));

            var xamlElement = new XElement(xContract);

            // Add Contract element 
            m_Contractnode.Add(defaulttemplate);
            // The wrapper is added to the window before the contract goes inside it, so the final
            // tree is window > wrapper > contract.
            defaulttemplate.Add(xamlElement);

            // Add Contract Attributes
            xamlElement.SetAttributeValue(m_RenderModeProperty, (RenderModes) RenderModes.Embedded);

            // Add partial class info
            xamlElement.SetAttributeValue(m_XClassName, classname);


            return true;
        }

        #endregion
    }
}
