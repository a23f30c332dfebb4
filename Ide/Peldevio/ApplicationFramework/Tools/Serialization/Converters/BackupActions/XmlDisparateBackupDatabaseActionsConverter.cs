/*
 * Rewrites designer XML action method elements whose name has an entry in
 * ConverterParametersForAction into SetBackupDatabases calls with four parameters. ConvertDesigner
 * walks every ActionMethodInfo element of the Action type through the wrapper. For each match,
 * UpdateActionMethodInfoElement renames the action and renames its first nested
 * ActionParameterInfo element to ActionParameterInfoList. It then appends four serialized
 * parameter objects built from parameterTemplate. The d1p1 prefix that the template's type
 * attributes use is registered in the constructor, before any parsing. ConvertDesigner returns
 * true even when no element matched.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.BackupActions
{
    [XmlConverterVersion("2.40.9999")]
    internal class XmlDisparateBackupDatabaseActionsConverter : BackupActionConverterBase
    {
        private const string xmlFileName = @"Terminal.xml";

        private const string TerminalConfigNamespace = "Peldevio.ApplicationFramework.Tools.Terminal";
        private const string TerminalConfigElement = "Terminal";
        private const string ToolsAssembly = "Tools";
        private const string ActionClass = "Peldevio.ApplicationFramework.Tools.Action";
        private const string ActionElement = "Action";
        private const string ActionMethodInfoElement = "ActionMethodInfo";
        private const string ActionParameterInfoElement = "ActionParameterInfo";
        private const string NameAttribute = "Name";
        /// <summary>
        /// Each Object carries its type in d1p1:type and its value in primitive.value; {0} to {2}
        /// are the three Boolean flags at positions 0 to 2, and {3} is the target string at
        /// position 3.
        /// </summary>
        private const string parameterTemplate =
            "                        <ActionParameterInfo>\r\n" +
            "                          <Object d1p1:type=\"Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.40.50027.0, Culture=neutral, PublicKeyToken=null\" Position=\"0\" ParameterName=\"mainDatabase\" ParameterTypeString=\"System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" TagName=\"\">\r\n" +
            "                            <Value>\r\n" +
            "                              <Object d1p1:type=\"System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" primitive.value=\"{0}\" />\r\n" +
            "                            </Value>\r\n" +
            "                          </Object>\r\n" +
            "                          <Object d1p1:type=\"Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.40.50027.0, Culture=neutral, PublicKeyToken=null\" Position=\"1\" ParameterName=\"auditTrail\" ParameterTypeString=\"System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" TagName=\"\">\r\n" +
            "                            <Value>\r\n" +
            "                              <Object d1p1:type=\"System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" primitive.value=\"{1}\" />\r\n" +
            "                            </Value>\r\n" +
            "                          </Object>\r\n" +
            "                          <Object d1p1:type=\"Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.40.50027.0, Culture=neutral, PublicKeyToken=null\" Position=\"2\" ParameterName=\"nonVolatileDatabase\" ParameterTypeString=\"System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" TagName=\"\">\r\n" +
            "                            <Value>\r\n" +
            "                              <Object d1p1:type=\"System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" primitive.value=\"{2}\" />\r\n" +
            "                            </Value>\r\n" +
            "                          </Object>\r\n" +
            "                          <Object d1p1:type=\"Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.40.50027.0, Culture=neutral, PublicKeyToken=null\" Position=\"3\" ParameterName=\"target\" ParameterTypeString=\"System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" TagName=\"\">\r\n" +
            "                            <Value>\r\n" +
            "                              <Object d1p1:type=\"System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" primitive.value=\"{3}\" />\r\n" +
            "                            </Value>\r\n" +
            "                          </Object>\r\n" +
            "                        </ActionParameterInfo>\r\n";

        /// <summary>
        /// Shared by every parse in CreateNewActionParameterInfosElement.
        /// </summary>
        private readonly XmlNamespaceManager namespaceMgr = new XmlNamespaceManager(new NameTable());

        internal XmlDisparateBackupDatabaseActionsConverter()
        {
            // Binds d1p1 to the XML Schema instance namespace, so the template's d1p1:type
            // attributes parse as xsi:type.
            NamespaceManager.AddNamespace("d1p1", "http://www.w3.org/2001/XMLSchema-instance");

        }

        private XmlNamespaceManager NamespaceManager
        {
            get { return namespaceMgr; }
        }

        private readonly XmlConverterWrapper xmlConverter = new XmlConverterWrapper();

        private XmlConverterWrapper XmlConverter
        {
            get { return xmlConverter; }
        }

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {

            UpdateTerminalSettingsAppActions(document);
            return true;
        }

        private void UpdateTerminalSettingsAppActions(XContainer document)
        {
            // Each element the wrapper finds is passed on, and UpdateActionMethodInfoElement
            // decides whether it is changed.
            foreach (XElement actionMethodInfo in XmlConverter.GetElements(document, ActionMethodInfoElement, ActionClass, NameAttribute))
            {
                UpdateActionMethodInfoElement(actionMethodInfo);
            }
        }

        private void UpdateActionMethodInfoElement(XElement actionMethodInfoElement)
        {
            // Unlike the XAML converter, this reads Value without a null check, so it relies on
            // the element having a Name attribute.
            var methodNameAttribute = actionMethodInfoElement.Attribute(NameAttribute).Value;

            var actionName = methodNameAttribute;
            // Actions without converter parameters are left untouched.
            if (!ConverterParametersForAction.ContainsKey(actionName))
                return;

            // The rename happens before the lookup below, so if that lookup throws, the in-memory
            // document already holds the new name.
            actionMethodInfoElement.Attribute(NameAttribute).Value = "SetBackupDatabases";

            // First throws InvalidOperationException when the action has no nested
            // ActionParameterInfo element of that parameter type.
            var actionParameterInfoList = System.Linq.Enumerable.First(XmlConverter.GetElements(actionMethodInfoElement, ActionParameterInfoElement, NATAConverter.XamlActionParameterNamespace, NameAttribute));
            actionParameterInfoList.Attribute(NameAttribute).Value = "ActionParameterInfoList";

            var newActionParameterInfo = CreateNewActionParameterInfosElement(actionName);

            // The new ActionParameterInfo element, holding all four Objects, is appended as the
            // last child of the renamed element.
            actionParameterInfoList.Add(newActionParameterInfo);
        }

        /// <summary>
        /// The indexer is reached only after the ContainsKey check in the caller; the entry's
        /// MainDatabase, AuditTrail, NonVolatileDatabase and Destination fill placeholders {0} to
        /// {3} in that order.
        /// </summary>
        private XElement CreateNewActionParameterInfosElement(string name)
        {
            var parameters = ConverterParametersForAction[name];
            return XamlConverter.ParseElement(
                string.Format(
                    parameterTemplate,
                    parameters.MainDatabase, parameters.AuditTrail, parameters.NonVolatileDatabase, parameters.Destination),
                NamespaceManager);
        }

        /// <summary>
        /// Gives this class a way to call the base converter's FindElements for both the
        /// document-wide search and the search within one action.
        /// </summary>
        private class XmlConverterWrapper : XmlConverter
        {
            public IEnumerable<XElement> GetElements(XContainer container, string elementName, string typeName, string attributeName)
            {
                return FindElements(container, elementName, typeName, attributeName);
            }
        }
    }
}
