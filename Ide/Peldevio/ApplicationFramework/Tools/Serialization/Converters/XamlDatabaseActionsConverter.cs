/*
 * Rewrites serialized database actions in two kinds of XML: runtime XAML, where ActionMethodInfo
 * elements are selected by their full XAML type name, and designer XML, where designer project
 * items are selected when their type attribute mentions ActionMethodInfo. Both paths feed
 * ConvertDescedants, which branches on each element's ObjectMemberName. Backup and restore actions
 * get a TypeName that calls GetService for the backup service, and export actions get one for the
 * import/export service. Export actions, and those named Database or ParameterName, also have
 * their Database.sdf databaseName parameter value set to Database.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Xml.Linq;

    /// <summary>
    /// Converter for changing actions that have a call to GetDatabase() with GetService(Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseImportExportService)
    /// or Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseBackupService depending on which command them use- Export/Import or Backup/Restore.
    /// </summary>
    [XmlConverterVersion("2.20.929")]
    public class XamlDatabaseActionsConverter : XamlConverter
    {
        #region Private Fields

        private const string ActionNamespace = "Peldevio.ApplicationFramework.Tools.Action";
        private const string ReferencesAssemblyName = "Tools";
        private const string TargetsActionObjectType = "ActionMethodInfo";
        private const string ReferencesObjectType = "ActionParameterInfo";
        private const string ToolkitReferenceName = "Database.sdf";
        private const string DatabaseName = "Database";
        private const string ParameterNameAttribute = "ParameterName";
        private const string XamlParameterString = "databaseName";
        private const string XamlValueName = "Value";
        private const string ObjectName = "ObjectName";
        private const string XamlMethodValueFormat = "GetService<{0}>()";
        private const string TargetServiceName = "Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseBackupService";
        private const string SecondTargetServiceName = "Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseImportExportService";

        private const string SobType = "Peldevio.ApplicationFramework.Tools.ProjectManager.DesignerProjectItem";
        private const string XamlNamespace = "urn:Peldevio.ApplicationFramework.Serializer";
        private const string TypeNameAttribute = "TypeName";
        private const string ObjectMemberNameAttribute = "ObjectMemberName";
        private const string TargetActionName = "Peldevio.ApplicationFramework.Tools.Action.Delegates.DatabaseBackup";
        private const string SecondActionName = "Peldevio.ApplicationFramework.Tools.Action.Delegates.DatabaseRestore";
        private const string TargetSecondActionName = "Peldevio.ApplicationFramework.Tools.Action.Delegates.DatabaseExport";
        private const string ThirdActionName = "Database";
        private const string FourthActionName = "ParameterName";
        private const string TypeFullNameAttribute = UriConstants.TypeAttributeName;
        #endregion // Private Fields

        #region Public Methods

        /// <summary>
        /// Check if current XML element is for object of type ActionMethodInfo
        /// </summary>
        /// <param name="element">The XML element.</param>
        /// <returns>True if the object is of type ActionMethodInfo</returns>
        public static bool IsObjectAnActionMethodInfo(XElement element)
        {
            // The type attribute is read from the serializer namespace; an element without it is
            // never treated as an action method info.
            var attribute = element.Attribute(XName.Get(TypeFullNameAttribute, XamlNamespace));
            if (attribute == null)
            {
                return false;
            }

            // The match is a substring test on the simple class name, so a value holding a
            // namespace-qualified name ending in ActionMethodInfo also returns true.
            if (attribute.Value.Contains(typeof(Peldevio.ApplicationFramework.Tools.Action.ActionMethodInfo).Name))
            {
                return true;
            }

            return false;
        }
        #endregion // Public Methods

        #region Overrides

        /// <summary>
        /// Convert Runtime XML
        /// </summary>
        /// <param name="document">The XML document.</param>
        /// <returns>True if the conversion succeeds.</returns>
        protected override bool ConvertXaml(XDocument document)
        {
            // The element name is built from the Tools assembly, the action namespace and
            // ActionMethodInfo, so only elements with that name are visited.
            XName fullXamlTypeName = GetFullXamlTypeName(ReferencesAssemblyName, ActionNamespace, TargetsActionObjectType);
            var descendants = document.Descendants(fullXamlTypeName);

            return this.ConvertDescedants(descendants);
        }

        /// <summary>
        /// Convert Designer XML
        /// </summary>
        /// <param name="folderPath">The path to the XML.</param>
        /// <param name="document">The XML document.</param>
        /// <returns>True if the conversion succeeds.</returns>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // Designer items are matched by element name first and then narrowed to those whose
            // type attribute mentions ActionMethodInfo.
            var descendants = document.Descendants(XName.Get(SobType))
                                .Where(n => XamlDatabaseActionsConverter.IsObjectAnActionMethodInfo(n));

            return this.ConvertDescedants(descendants);
        }

        /// <summary>
        /// Converts database actions to use the storage services and updates their database parameter.
        /// </summary>
        /// <param name="descendants">The descendants for actions that are Action Methods.</param>
        /// <returns>True if the conversion succeeds.</returns>
        private bool ConvertDescedants(IEnumerable<XElement> descendants)
        {
            // An empty sequence returns false at once; the sequence is lazy, so the loop below
            // evaluates the query again.
            if (!descendants.Any())
            {
                return false;
            }

            bool result = false;

            foreach (var n in descendants)
            {
                // Elements without ObjectMemberName are skipped and leave the result unchanged.
                var parameterInfos = n.Attribute(ObjectMemberNameAttribute);
                if (parameterInfos == null)
                {
                    continue;
                }

                // Backup and restore both use the backup service; the continue keeps them out of
                // the later branches.
                if (parameterInfos.Value == TargetActionName || parameterInfos.Value == SecondActionName)
                {
                    n.Attribute(TypeNameAttribute).Value = string.Format(XamlMethodValueFormat, TargetServiceName);
                    result = true;
                    continue;
                }

                // Export switches to the import/export service and then also updates its database
                // parameter, in the same way as the Database/ParameterName branch below.
                if (parameterInfos.Value == TargetSecondActionName)
                {
                    n.Attribute(TypeNameAttribute).Value = string.Format(XamlMethodValueFormat, SecondTargetServiceName);
                    result = true;
                    var toolsReference = XamlConverter.GetFullXamlTypeName(ReferencesAssemblyName, ActionNamespace, ReferencesObjectType);
                    var referenceColectionDescendants = n.Descendants(toolsReference);
                    // Only the first ActionParameterInfo descendant whose ObjectName is
                    // Database.sdf and whose ParameterName is databaseName is updated; any later
                    // matches keep their values.
                    var firstReference = referenceColectionDescendants.FirstOrDefault(r => r.Attribute(ObjectName).Value == ToolkitReferenceName && r.Attribute(ParameterNameAttribute).Value == XamlParameterString);
                    // When no Database.sdf reference is found, the service rename above has still
                    // been applied and counted as converted.
                    if (firstReference == null)
                    {
                        continue;
                    }

                    firstReference.Attribute(XamlValueName).Value = DatabaseName;
                    continue;
                }

                // In this branch the result is set only when a matching parameter is actually
                // rewritten, unlike the export branch above.
                if (parameterInfos.Value == ThirdActionName || parameterInfos.Value == FourthActionName)
                {
                    XName toolsReference = XamlConverter.GetFullXamlTypeName(ReferencesAssemblyName, ActionNamespace, ReferencesObjectType);
                    var referenceColectionDescendants = n.Descendants(toolsReference);
                    var firstReference = referenceColectionDescendants.FirstOrDefault(r => r.Attribute(ObjectName).Value == ToolkitReferenceName && r.Attribute(ParameterNameAttribute).Value == XamlParameterString);
                    if (firstReference == null)
                    {
                        continue;
                    }

                    firstReference.Attribute(XamlValueName).Value = DatabaseName;
                    result = true;
                }
            }

            // For example, one backup action plus one export action that has no Database.sdf
            // parameter both count as changes, so the method returns true.
            return result;
        }
        #endregion // Overrides
    }
}
