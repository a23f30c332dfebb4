namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Peldevio.ApplicationFramework.Tools.Action;

    /// <summary>
    /// Xml converter class to change default database name in "XamlSchedulerAction"
    /// </summary>
    [XmlConverterVersion("2.21.2008")]
    public class XamlSchedulerDatabaseActionConverter : XamlConverter
    {
        #region Members

        /// <summary>
        /// Constant Target namespace.
        /// </summary>
        private const string TargetNamespaceActionMethod = "Peldevio.ApplicationFramework.Tools.Action";

        /// <summary>
        /// The name of the library.
        /// </summary>
        private const string LibraryName = "Tools";

        /// <summary>
        /// The name of the class type used for the actions.
        /// </summary>
        private const string DatabaseType = "ActionMethodInfo";

        /// <summary>
        /// Name of database.
        /// </summary>
        private const string PreviousDefaultDatabaseName = "Database.sdf";

        /// <summary>
        /// Constant to check for database string.
        /// </summary>
        private const string DatabaseString = "Database";

        /// <summary>
        /// Attribute name in xaml to specify parameter name.
        /// </summary>
        private const string ParameterNameXamlAttribute = "ParameterName";

        /// <summary>
        /// Default value of name attribute.
        /// </summary>
        private const string DefaultNameAttributeValue = "databaseName";

        /// <summary>
        /// Attribute value of value type attribute.
        /// </summary>
        private const string DefaultValuetypeAttributeValue = "Object";

        /// <summary>
        /// Attribute value of primitive value type.
        /// </summary>
        private const string DefaultPrimitiveValuetypeAttributeValue = "primitive.value";

        #endregion Members

        #region Methods

        /// <summary>
        /// Checks whether the object is of type <see cref="ActionMethodInfo"/>.
        /// </summary>
        /// <param name="element">Element representing the object.</param>
        /// <returns>Returns <see langword="true"/> if the object is of the type<see cref="ActionMethodInfo"/>, <see langword="false"/> otherwise.</returns>
        public static bool IsObjectAnActionMethodInfo(XElement element)
        {
            // Only elements with an x:Key attribute can be recognized as action method info
            // objects.
            XAttribute keyAttribute = element.Attribute(XName.Get(XamlConstants.XamlKeyAttributeName, XamlConstants.XamlNamespace));

            if (keyAttribute == null)
            {
                return false;
            }

            // A substring match on the type name, so any key that merely contains
            // "ActionMethodInfo" also counts as a match.
            if (keyAttribute.Value.Contains(typeof(ActionMethodInfo).Name))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Upgrades the Xaml assuming parsing is done.
        /// </summary>
        /// <param name="document">The XDocument representing the file during parsing.</param>
        /// <returns>Indication whether the file was converted or not.</returns>
        protected override bool ConvertXaml(XDocument document)
        {
            XName xsparamName = GetFullXamlTypeName(TargetNamespaceActionMethod, DatabaseType, LibraryName);
            // The XAML path selects elements by full type name, while the designer path selects
            // key elements by their x:Key value.
            return ChangeDatabaseValue(document.Descendants(xsparamName));
        }

        /// <summary>
        /// Update value of the parameters.
        /// </summary>
        /// <param name="folderPath">The folder path to the Desginer.cs file.</param>
        /// <param name="document">The XDocument representing the file during parsing.</param>
        /// <returns>Indication whether the file was converted or not.</returns>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            var actionMethodInstancesElements = document.Descendants(XName.Get(XamlConstants.XmlKeyElementName)).Where(a => IsObjectAnActionMethodInfo(a));
            return ChangeDatabaseValue(actionMethodInstancesElements);
        }

        /// <summary>
        /// Update value of the parameters.
        /// </summary>
        /// <param name="actionMethodInstancesElements">Elements representing the methods.</param>
        /// <returns>Indication whether the file was converted or not.</returns>
        private static bool ChangeDatabaseValue(IEnumerable<XElement> actionMethodInstancesElements)
        {
            // Returning early when there are no elements keeps files without scheduler actions
            // reported as unchanged.
            if (!actionMethodInstancesElements.Any())
            {
                return false;
            }

            bool hasParametersBeenUpdated = false;
            foreach (XElement actionMethod in actionMethodInstancesElements)
            {
                var actionMethodParamElements = actionMethod.Attribute(XName.Get(ParameterNameXamlAttribute));
                if (actionMethodParamElements != null)
                {
                    // Three spellings of the parameter name are accepted: "Database",
                    // "databaseName" and "DatabaseName".
                    if (actionMethodParamElements.Value == DatabaseString || actionMethodParamElements.Value == DefaultNameAttributeValue || actionMethodParamElements.Value == "DatabaseName")
                    {
                        // Each matching action is updated independently; one action with no old
                        // default value does not stop the others.
                        bool updateDB = TryUpdateParamaterValue(actionMethod);
                        if (updateDB)
                        {
                            hasParametersBeenUpdated = true;
                        }
                    }
                }
            }

            return hasParametersBeenUpdated;
        }

        /// <summary>
        /// Tries to update the value of the parameter to the new database being used.
        /// </summary>
        /// <param name="actionMethod">Element representing the action method.</param>
        /// <returns>Indication whether the file was converted or not.</returns>
        private static bool TryUpdateParamaterValue(XElement actionMethod)
        {
            // Throws if any value element below the action has no value type attribute; the first
            // one typed "Object" is taken as the parameter.
            var selectedParameter = actionMethod.Descendants(XName.Get(XamlConstants.XmlValueElementName)).FirstOrDefault(p => p.Attribute(XName.Get(XamlConstants.XmlValueTypeElementName)).Value == DefaultValuetypeAttributeValue);
            if (selectedParameter == null)
            {
                return false;
            }

            // Only a primitive value that equals the old default "Database.sdf" is replaced, so
            // user-chosen database names stay as they are.
            var selectPrimitive = selectedParameter.Descendants(XName.Get(XamlConstants.XmlValueElementName)).FirstOrDefault(p => p.Attribute(XName.Get(XamlConstants.XmlPrimitiveValueAttributeName)).Value == PreviousDefaultDatabaseName);
            if (selectPrimitive == null)
            {
                return false;
            }

            // The new name comes from PathManager at conversion time, so the written value follows
            // whatever default that class reports.
            selectPrimitive.Attribute(XName.Get(XamlConstants.XmlPrimitiveValueAttributeName)).Value = PathManager.DefaultDatabaseFileName;
            return true;
        }

        #endregion
    }
}
