/*
 * Picks the Action elements of a designer document whose xsi:Type names the Action type and passes
 * them to the inherited CreateParametersForDatabaseExport, returning its result. The two finder
 * overrides narrow method and parameter infos under an action the same way, by xsi:Type rather
 * than by a XAML type name.
 */
using Peldevio.ApplicationFramework.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.0.362")]
    public class XamlDatabaseExportActionDesignerConverter : XamlDatabaseExportActionXamlConverter
    {
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            IEnumerable<XElement> actions = document.Descendants(XName.Get("Action"))
                                                     .Where(IsOfType<Peldevio.ApplicationFramework.Tools.Action.Action>);
            return CreateParametersForDatabaseExport(actions);
        }

        protected override IEnumerable<XElement> FindActionMethodInfos(XElement actionElement)
        {
            return actionElement.Descendants(XName.Get("ActionMethodInfo"))
                                .Where(IsOfType<Peldevio.ApplicationFramework.Tools.Action.ActionMethodInfo>);
        }

        protected override IEnumerable<XElement> FindActionParameterInfos(XElement actionElement)
        {
            return actionElement.Descendants(XName.Get("ActionParameterInfo")).Where(IsOfType<Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo>);
        }

        /// <summary>
        /// The check is a substring test on the simple type name, without namespace: for T =
        /// Action, a Type value ending in ActionMethodInfo also passes. Elements lacking xsi:Type
        /// are always rejected.
        /// </summary>
        private static bool IsOfType<T>(XElement element)
        {
            XAttribute typeAttribute = element.Attribute(XName.Get("Type", XamlNamespaces.Xsi));
            if (typeAttribute == null)
            {
                return false;
            }

            return typeAttribute.Value.Contains(typeof(T).Name);
        }
    }
}
