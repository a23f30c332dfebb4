/*
 * Gives each DatabaseExportAction in a XAML document a showMilliseconds parameter. ConvertXaml
 * locates the actions by their full XAML type name and passes them to the inherited
 * CreateParametersForDatabaseExport. The ConvertDatabaseExportAction override collects an action's
 * parameter infos and, when no showMilliseconds entry exists, clones the last saveData entry,
 * renames it, gives it the next x:Index and sets its value to False. Each step returns silently
 * when something it needs is absent, leaving the action unchanged.
 */
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Tools.Action;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.9.0")]
    public class XamlDatabaseExportActionMillisecondXamlConverter : XamlDatabaseExportActionXamlConverter
    {
        private const string BoolParameterName = "showMilliseconds";

        protected override bool ConvertXaml(XDocument document)
        {
            XName databaseExportActionTypeName = XamlConverter.GetFullXamlTypeName("DatabaseGraph.Views", "DatabaseExport", "DatabaseExportAction");
            IEnumerable<XElement> actions = document.Descendants(databaseExportActionTypeName);
            return CreateParametersForDatabaseExport(actions);
        }

        protected override void ConvertDatabaseExportAction(XElement actionElement)
        {
            // ToList runs the query once, so the later scans all see the same list and the element
            // added at the end is not part of it.
            var actionParameters = FindActionParameterInfos(actionElement).ToList();
            AddMillisecondParameter(actionParameters);
        }

        private void AddMillisecondParameter(IEnumerable<XElement> actionParameters)
        {
            // An existing showMilliseconds entry ends the work, so converting the same document
            // twice adds no duplicate.
            if (actionParameters.Any(a => (a.Attribute(XName.Get("ParameterName")) != null) && a.Attribute(XName.Get("ParameterName")).Value == BoolParameterName))
            {
                return;
            }

            // The index is taken from the last parameter in document order, not from a scan of all
            // indexes; -1 means none could be read.
            int actionParameterIndex = GetMaxActionParameterIndex(actionParameters);
            if (actionParameterIndex == -1)
            {
                return;
            }

            // The last saveData entry is the template; without one no parameter is added.
            XElement existingActionParameterInfo = actionParameters
                .LastOrDefault(a => (a.Attribute(XName.Get("ParameterName")) != null) && a.Attribute(XName.Get("ParameterName")).Value == "saveData");
            if (existingActionParameterInfo == null)
            {
                return;
            }

            CreateActionParameterInfo(existingActionParameterInfo, actionParameterIndex);
        }

        private int GetMaxActionParameterIndex(IEnumerable<XElement> actionParameters)
        {
            XElement lastExistingActionParameterInfo = actionParameters.LastOrDefault();
            if (lastExistingActionParameterInfo == null)
            {
                return -1;
            }

            XAttribute indexAttribute = lastExistingActionParameterInfo.Attribute(XName.Get("Index", XamlNamespaces.X));
            if (indexAttribute == null)
            {
                return -1;
            }

            int existingActionParameterIndex;
            if (!int.TryParse(indexAttribute.Value, out existingActionParameterIndex))
            {
                return -1;
            }

            // For a last entry with x:Index="3" the new parameter gets 4.
            existingActionParameterIndex += 1;
            return existingActionParameterIndex;
        }

        private void CreateActionParameterInfo(XElement existingActionParameterInfo, int actionParameterIndex)
        {
            // The copy constructor makes a deep copy, so the new parameter keeps the template's
            // other attributes and children while the original stays untouched.
            var newElement = new XElement(existingActionParameterInfo);
            XAttribute parameterNameAttribute = newElement.Attribute(XName.Get("ParameterName"));
            if (parameterNameAttribute == null)
            {
                return;
            }

            parameterNameAttribute.Value = BoolParameterName;

            // The computed index is written to x:Index. If the template has no
            // x:Index attribute, the copy is discarded and never added.
            XAttribute xamlIndexAttribute = newElement.Attribute(XName.Get("Index", XamlNamespaces.X));
            if (xamlIndexAttribute == null)
            {
                return;
            }

            xamlIndexAttribute.Value = actionParameterIndex.ToString();

            // A Boolean child of ParameterValue with a Value attribute is set to "False"; if
            // ParameterValue exists without one, the template's value is kept. Without
            // ParameterValue the inherited SetBoolElementValue receives false.
            XElement parameterValue = newElement.Elements(XName.Get("ParameterValue"))
                                                .FirstOrDefault();

            if (parameterValue != null)
            {
                var boolValueElement = parameterValue.Elements(XName.Get("Boolean"))
                                                     .FirstOrDefault();
                if ((boolValueElement != null) && (boolValueElement.Attribute(XName.Get("Value")) != null))
                {
                    boolValueElement.Attribute(XName.Get("Value")).Value = bool.FalseString;
                }
            }
            else
            {
                SetBoolElementValue(newElement, false);
            }

            // The copy is appended as the last child of the template's parent; a template with no
            // parent leaves the copy unattached.
            if (existingActionParameterInfo.Parent != null)
            {
                existingActionParameterInfo.Parent.Add(newElement);
            }
        }
    }
}
