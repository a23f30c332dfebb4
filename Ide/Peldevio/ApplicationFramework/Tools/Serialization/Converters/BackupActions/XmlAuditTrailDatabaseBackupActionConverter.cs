/*
 * Repoints designer XML actions named BackupAuditTrailDatabase from a netAssemblyName parameter
 * reference to IDatabaseBackupService in the Development reference. ConvertDesigner goes through
 * UpdateAuditTrailBackupActions, which uses the wrapper's access to FindElements to visit every
 * ActionMethodInfo element of the Action type. UpdateAuditTrailBackupAction then checks the action
 * name, takes the first matching nested element and rewrites its Name and Assembly.
 * ConvertDesigner returns true whatever was changed.
 */
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.BackupActions
{
    [XmlConverterVersion("2.41.11")]
    class XmlAuditTrailDatabaseBackupActionConverter : BackupActionConverterBase
    {
        private const string ToolsAssembly = "Tools";
        private const string ActionClass = "Peldevio.ApplicationFramework.Tools.Action";
        private const string ActionElement = "Action";
        private const string ActionMethodInfoOrParamInfoElement = "ActionMethodInfo";
        private const string NameAttribute = "Name";

        private readonly XmlConverterWrapper xmlConverter = new XmlConverterWrapper();

        private XmlConverterWrapper XmlConverter
        {
            get { return xmlConverter; }
        }

        protected override bool ConvertDesigner(string folderPath, System.Xml.Linq.XDocument document)
        {
            UpdateAuditTrailBackupActions(document);
            return true;
        }

        private void UpdateAuditTrailBackupActions(System.Xml.Linq.XContainer document)
        {
            foreach (var actionMethodInfo in XmlConverter.GetElements(document, ActionMethodInfoOrParamInfoElement, ActionClass, NameAttribute))
            {
                UpdateAuditTrailBackupAction(actionMethodInfo);
            }
        }

        private void UpdateAuditTrailBackupAction(System.Xml.Linq.XElement actionMethodInfoElement)
        {
            // Every other action is skipped.
            if (actionMethodInfoElement.Attribute(NameAttribute).Value != "BackupAuditTrailDatabase")
                return;
            // The nested element is searched with the same element name, type and attribute as the
            // outer search; First throws InvalidOperationException if nothing matches.
            var actionParameterInfoListElement = XmlConverter.GetElements(actionMethodInfoElement, ActionMethodInfoOrParamInfoElement, ActionClass, NameAttribute).First();
            var parameterName = actionParameterInfoListElement?.Attribute("Name")?.Value;
            // Only a reference still named netAssemblyName is rewritten; a converted element is
            // named after the service, so running this again leaves it unchanged.
            if (parameterName != "netAssemblyName")
                return;
            actionParameterInfoListElement.SetAttributeValue("Name", "Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseBackupService");
            // XAttribute stores the enum's string form, the same text the XAML converters write
            // with ToString.
            actionParameterInfoListElement.SetAttributeValue("Assembly", ReferenceType.Development);
        }

        /// <summary>
        /// Gives this class a way to call the base converter's FindElements.
        /// </summary>
        private class XmlConverterWrapper : XmlConverter
        {
            public IEnumerable<System.Xml.Linq.XElement> GetElements(System.Xml.Linq.XContainer container, string elementName, string typeName, string attributeName)
            {
                return FindElements(container, elementName, typeName, attributeName);
            }
        }
    }
}
