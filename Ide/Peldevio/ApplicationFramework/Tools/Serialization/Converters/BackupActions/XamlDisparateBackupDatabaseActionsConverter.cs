/*
 * Rewrites XAML action method elements whose name has an entry in ConverterParametersForAction so
 * that they call SetBackupDatabases on IDatabaseBackupService with four parameters. ConvertXaml
 * walks every action method element returned by XamlActionHelper. For each match,
 * UpdateActionMethodInfoElement points the nested type reference at the service and appends a
 * parameter list built from parameterTemplate. It then renames the action. The namespace manager
 * filled in the constructor supplies the nata, nai and s prefixes the template needs for parsing.
 * ConvertXaml returns true even when no element matched.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.BackupActions
{
    [XmlConverterVersion("2.40.9998")]
    class XamlDisparateBackupDatabaseActionsConverter : BackupActionConverterBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(XamlDisparateBackupDatabaseActionsConverter));

        /// <summary>
        /// Placeholders {0} to {2} fill the mainDatabase, auditTrail and nonVolatileDatabase
        /// Boolean values at positions 0 to 2, and {3} fills the target string, written as a Value
        /// attribute rather than a child element.
        /// </summary>
        private const string parameterTemplate =
            "                      <nata:ActionMethodInfo.ActionParameterInfo>\r\n" +
            "                        <nai:ActionParameterInfoList>\r\n" +
            "                          <nata:ActionParameterInfo Position=\"0\" ParameterName=\"mainDatabase\" ParameterTypeString=\"System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" TagName=\"\">\r\n" +
            "                            <nata:ActionParameterInfo.Value>\r\n" +
            "                              <s:Boolean>{0}</s:Boolean>\r\n" +
            "                            </nata:ActionParameterInfo.Value>\r\n" +
            "                          </nata:ActionParameterInfo>\r\n" +
            "                          <nata:ActionParameterInfo Position=\"1\" ParameterName=\"auditTrail\" ParameterTypeString=\"System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" TagName=\"\">\r\n" +
            "                            <nata:ActionParameterInfo.Value>\r\n" +
            "                              <s:Boolean>{1}</s:Boolean>\r\n" +
            "                            </nata:ActionParameterInfo.Value>\r\n" +
            "                          </nata:ActionParameterInfo>\r\n" +
            "                          <nata:ActionParameterInfo Position=\"2\" ParameterName=\"nonVolatileDatabase\" ParameterTypeString=\"System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" TagName=\"\">\r\n" +
            "                            <nata:ActionParameterInfo.Value>\r\n" +
            "                              <s:Boolean>{2}</s:Boolean>\r\n" +
            "                            </nata:ActionParameterInfo.Value>\r\n" +
            "                          </nata:ActionParameterInfo>\r\n" +
            "                          <nata:ActionParameterInfo Position=\"3\" Value=\"{3}\" ParameterName=\"target\" ParameterTypeString=\"System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" TagName=\"\" />\r\n" +
            "                        </nai:ActionParameterInfoList>\r\n" +
            "                      </nata:ActionMethodInfo.ActionParameterInfo>";

        /// <summary>
        /// Shared by every CreateNewActionParameterInfosElement call, so the prefixes registered in
        /// the constructor are available to each parse.
        /// </summary>
        private readonly XmlNamespaceManager namespaceManager = new XmlNamespaceManager(new NameTable());
        private XmlNamespaceManager NamespaceManager => namespaceManager;

        public XamlDisparateBackupDatabaseActionsConverter()
        {
            // These three prefixes are exactly the ones parameterTemplate uses.
            NamespaceManager.AddNamespace("nata", "clr-namespace:Peldevio.ApplicationFramework.Tools.Action;assembly=Tools");
            NamespaceManager.AddNamespace("nai", "clr-namespace:Peldevio.ApplicationFramework.Tools.Action.Parameters;assembly=Tools");
            NamespaceManager.AddNamespace("s", "clr-namespace:System;assembly=mscorlib");
        }

        protected override bool ConvertXaml(XDocument document)
        {
            foreach (XElement actionMethodInfoElement in XamlActionHelper.GetActionMethodInfoElements(document))
            {
                UpdateActionMethodInfoElement(actionMethodInfoElement);
            }
            return true;
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        private void UpdateActionMethodInfoElement(XElement actionMethodInfoElement)
        {
            // An element without a Name attribute yields a null actionName here.
            var actionName = actionMethodInfoElement.Attribute("Name")?.Value;
            // Actions without converter parameters are left untouched.
            if (!ConverterParametersForAction.ContainsKey(actionName))
                return;

            try
            {
                // Takes the first child of the action element and then that child's first child,
                // and treats it as the type reference to repoint; First throws
                // InvalidOperationException if either level has no children, and that exception is
                // not caught here.
                var actionParameterInfoList = System.Linq.Enumerable.First(actionMethodInfoElement.Elements()).Elements().First();
                actionParameterInfoList.Attribute("Name").Value = typeof(IDatabaseBackupService).FullName;
                actionParameterInfoList.Attribute("Assembly").Value = ReferenceType.Development.ToString();
            }
            catch (NullReferenceException exception)
            {
                log.Error("Could not find actionParameterInfoList underneath MethodInfo", exception);
            }
            // Runs even when the repoint above failed, so the new parameter list is appended in
            // either case.
            XamlActionHelper.AppendNewActionParameterInfos(actionMethodInfoElement, CreateNewActionParameterInfosElement(actionName));
            // The bool, bool, bool, string signature matches the template's four parameter types
            // in position order.
            XamlActionHelper.SetActionName(actionMethodInfoElement, "SetBackupDatabases", "void " + typeof(IDatabaseBackupService).FullName + ".SetBackupDatabases(bool, bool, bool, string)");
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
    }
}
