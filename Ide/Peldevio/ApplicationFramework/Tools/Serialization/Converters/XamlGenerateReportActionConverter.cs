using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converts the legacy save and print report actions to the Generate Report Action.
    /// </summary>
    [XmlConverterVersion("2.22.10428")]
    public class XamlGenerateReportActionConverter : XamlConverter
    {
        #region Public Constants

        /// <summary>
        /// The namespace of the actions.
        /// </summary>
        public const string ActionNamespace = @"Peldevio.ApplicationFramework.Tools.Action";

        /// <summary>
        /// The name of the tools assembly.
        /// </summary>
        public const string ToolsAssemblyName = @"Tools";

        /// <summary>
        /// The type name of the action class.
        /// </summary>
        public const string ActionTypeName = @"Action";

        /// <summary>
        /// The type name of the Action Parameter Info class.
        /// </summary>
        public const string ActionParameterInfoTypeName = @"ActionParameterInfo";

        /// <summary>
        /// The type name of the Action Method Info class.
        /// </summary>
        public const string ActionMethodInfoTypeName = @"ActionMethodInfo";

        /// <summary>
        /// The position of the parameter.
        /// </summary>
        public const string Position = @"Position";

        /// <summary>
        /// The name of the action node.
        /// </summary>
        public const string NameNode = @"Name";

        /// <summary>
        /// The name of the parameter.
        /// </summary>
        public const string ParameterName = @"ParameterName";

        #region Report Parameter

        /// <summary>
        /// The name of the Generate Report Action.
        /// </summary>
        public const string GenerateReportActionName = @"GenerateReport";

        /// <summary>
        /// The name of the GenerateReport parameter.
        /// </summary>
        public const string GenerateReportParameter = @"generateReportAction";

        /// <summary>
        /// The name of the ReportName parameter.
        /// </summary>
        public const string ReportNameParameter = @"reportName";

        /// <summary>
        /// The name of the DestinationPath parameter.
        /// </summary>
        public const string DestinationPathParameter = @"destinationPath";

        /// <summary>
        /// The name of the FileDirectory parameter.
        /// </summary>
        public const string FileDirectoryParameter = @"fileDirectory";

        #endregion

        #endregion

        #region Types

        private const string InterfacesNamespace = @"Peldevio.ApplicationFramework.Interfaces";
        private const string InterfacesAssemblyName = @"Interfaces";

        #endregion

        #region Members

        private const string ActionParameterInfoList = @"ActionParameterInfoList";
        private const string ActionParameterInfoPropertyName = @"ActionMethodInfo.ActionParameterInfo";

        /// <summary>
        /// The parameter list element is looked up in the core assembly, while the parameter info
        /// and method info elements are looked up in the tools assembly.
        /// </summary>
        private readonly XName actionParameterInfoListName = GetFullXamlTypeName(CoreAssemblyName, ActionNamespace, ActionParameterInfoList);
        private readonly XName actionParameterInfoName = GetFullXamlTypeName(ToolsAssemblyName, ActionNamespace, ActionParameterInfoTypeName);

        private const string ParameterTypeString = @"ParameterTypeString";
        private const string Value = @"Value";
        private const string GenerateReport = @"Generate report";
        private const string SaveReport = @"SaveReport";
        private const string PrintReport = @"PrintReport";

        #endregion

        #region Protected Methods

        /// <summary>
        /// This method takes an XDocument that is in an older format and
        /// converts it to the current format.
        /// </summary>
        /// <param name="document">The XDocument to convert.</param>
        /// <returns>True if the document was changed.</returns>
        protected override bool ConvertXaml(XDocument document)
        {
            // The SaveReport and PrintReport actions are replaced by the GenerateReport action
            // with a parameter of type GenerateReportAction.
            var actionClasses = document.Descendants(GetFullXamlTypeName(ToolsAssemblyName, ActionNamespace, ActionTypeName));
            return UpdateActionClasses(actionClasses);
        }

        #endregion

        /// <summary>
        /// Updates the action's classes.
        /// </summary>
        /// <param name="actionClasses">The action classes.</param>
        private bool UpdateActionClasses(IEnumerable<XElement> actionClasses)
        {
            var isActionUpdate = false;

            foreach (var actionClass in actionClasses)
            {
                var nameAttr = actionClass.Attribute(NameNode);
                if (nameAttr == null)
                {
                    continue;
                }

                // Only actions already named GenerateReport are converted; every such action
                // counts as a change, even when its method is not SaveReport or PrintReport.
                if (nameAttr.Value != GenerateReportActionName)
                {
                    continue;
                }

                UpdateGenerateReportAction(actionClass);

                SortParameters(actionClass);

                isActionUpdate = true;
            }

            return isActionUpdate;
        }

        /// <summary>
        /// Sorts the parameters of the action class by their position.
        /// </summary>
        /// <param name="actionClass">The action class.</param>
        private void SortParameters(XElement actionClass)
        {
            var parameters = actionClass.Descendants(actionParameterInfoName).ToList();
            // Every parameter must carry an integer Position attribute; a missing or non-numeric
            // one throws here and stops the conversion. OrderBy is stable, so parameters sharing a
            // position keep their document order.
            var sortedParameters = parameters.OrderBy(param => int.Parse(param.Attribute(Position).Value)).ToList();

            // The parameters are detached before being re-added, so they end up appended in
            // position order after any other children of the list.
            parameters.Remove();

            foreach (var parameter in sortedParameters)
            {
                // All parameters go into the first parameter list in the action, even if they were
                // read from several lists.
                actionClass.Descendants(actionParameterInfoListName).First().Add(parameter);
            }
        }

        /// <summary>
        /// Replaces a save or print report method with the generate report method and its parameters.
        /// </summary>
        /// <param name="actionClass">The action class.</param>
        private void UpdateGenerateReportAction(XElement actionClass)
        {
            // SingleOrDefault throws if an action holds both a SaveReport and a PrintReport
            // method. Every method info must also have a Name attribute, or this lookup throws.
            var actionMethodInfo = actionClass
                .Descendants(GetFullXamlTypeName(ToolsAssemblyName, ActionNamespace, ActionMethodInfoTypeName))
                .SingleOrDefault(methodInfo => methodInfo.Attribute(NameNode).Value == SaveReport || methodInfo.Attribute(NameNode).Value == PrintReport);
            if (actionMethodInfo == null)
            {
                return;
            }

            var oldActionName = actionMethodInfo.Attribute(NameNode).Value;
            // The method is renamed before the parameters are added, so the action now calls
            // GenerateReport whatever parameters it had.
            actionMethodInfo.Attribute(NameNode).Value = GenerateReportActionName;

            // get the list of parameter info node
            var parameters = GetActionMethodInfo(actionClass).ToList();

            // create generateReportParameter node
            var generateReportParameterNode = parameters.SingleOrDefault(Parameter => Parameter.Attribute(ParameterName).Value == GenerateReportParameter);
            if (generateReportParameterNode == null)
            {
                // The value is the old method name with "Report" removed: "SaveReport" becomes
                // "Save" and "PrintReport" becomes "Print". New parameters get positions 0 to 3
                // so that SortParameters later puts them in a fixed order.
                AddParameter(actionMethodInfo, 0, GenerateReportParameter, oldActionName.Replace("Report", ""), typeof(GenerateReportAction).AssemblyQualifiedName);
            }

            // create or update reportName parameter
            var reportNameParameterNode = parameters.SingleOrDefault(param => param.Attribute(ParameterName).Value == ReportNameParameter);
            if (reportNameParameterNode != null)
            {
                // An existing reportName keeps its value; only its declared type is rewritten to
                // string.
                reportNameParameterNode.Attribute(ParameterTypeString).Value = typeof(string).AssemblyQualifiedName;
            }
            else
            {
                AddParameter(actionMethodInfo, 1, ReportNameParameter, string.Empty, typeof(string).AssemblyQualifiedName);
            }

            // create or update destinationPath parameter
            var fileDirectory = FileDirectory.HardDisk;

            var destinationPathNode = parameters.SingleOrDefault(param => param.Attribute(ParameterName).Value == DestinationPathParameter);
            if (destinationPathNode != null)
            {
                fileDirectory = FileDirectory.USB;
                destinationPathNode.Attribute(ParameterTypeString).Value = typeof(string).AssemblyQualifiedName;
            }
            else
            {
                // Position 3 is used here even though fileDirectory is added later, because
                // fileDirectory is given position 2.
                AddParameter(actionMethodInfo, 3, DestinationPathParameter, @"", typeof(string).AssemblyQualifiedName);
            }

            // create or update fileDirectory parameter
            var fileDirectoryNode = parameters.SingleOrDefault(param => param.Attribute(ParameterName).Value == FileDirectoryParameter);
            if (fileDirectoryNode != null)
            {
                // An existing fileDirectory keeps its stored value, so the USB or HardDisk default
                // only applies when the parameter is added.
                fileDirectoryNode.Attribute(ParameterTypeString).Value = typeof(Interfaces.FileDirectory).AssemblyQualifiedName;
            }
            else
            {
                AddParameter(actionMethodInfo, 2, FileDirectoryParameter, fileDirectory.ToString(), typeof(Interfaces.FileDirectory).AssemblyQualifiedName);
            }
        }

        /// <summary>
        /// Adds the parameter to the action method's parameter list.
        /// </summary>
        /// <param name="actionMethodInfo">The action method info.</param>
        /// <param name="position">The parameter position.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="value">The value.</param>
        /// <param name="parameterType">Type of the parameter.</param>
        private void AddParameter(XElement actionMethodInfo, int position, string parameterName, string value, string parameterType)
        {
            // A null method info adds nothing and raises no error.
            if (actionMethodInfo == null)
            {
                return;
            }

            var actionParameter =
                new XElement(
                    actionParameterInfoName,
                    new XAttribute(Position, position),
                    new XAttribute(Value, value),
                    new XAttribute(ParameterName, parameterName),
                    new XAttribute(ParameterTypeString, parameterType));

            var parameterPropertyName = GetFullXamlTypeName(ToolsAssemblyName, ActionNamespace, ActionParameterInfoPropertyName);
            // When the property element already exists, the code assumes it holds a parameter
            // list; otherwise First() throws.
            if (actionMethodInfo.Descendants(parameterPropertyName).Any())
            {
                actionMethodInfo.Descendants(actionParameterInfoListName).First().Add(actionParameter);
                return;
            }

            // When the method has no parameters yet, the property element and its list are created
            // around the new parameter.
            var parameterProperty = new XElement(parameterPropertyName);
            var actionParameterInfoList = new XElement(actionParameterInfoListName);

            parameterProperty.Add(actionParameterInfoList);
            actionParameterInfoList.Add(actionParameter);
            actionMethodInfo.Add(parameterProperty);
        }

        /// <summary>
        /// Gets the action parameter information.
        /// </summary>
        /// <param name="actionClasse">The action class.</param>
        /// <returns>A collection of action parameter information.</returns>
        private IEnumerable<XElement> GetActionMethodInfo(XElement actionClasse)
        {
            // This returns parameter infos from anywhere under the action, not just those of one
            // method.
            return actionClasse.Descendants(actionParameterInfoName);
        }
    }
}
