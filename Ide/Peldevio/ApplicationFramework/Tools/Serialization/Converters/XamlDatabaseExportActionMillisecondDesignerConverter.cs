/*
 * This is the designer counterpart of the millisecond XAML conversion: it picks
 * DatabaseExportAction elements whose xsi:Type contains the Action type name and hands them to the
 * inherited CreateParametersForDatabaseExport. Its finders override those of the base class, so
 * when the base's ConvertDatabaseExportAction looks up parameter infos it receives
 * ActionParameterInfo elements filtered by xsi:Type.
 */
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Tools.Action;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.9.1")]
    public class XamlDatabaseExportActionMillisecondDesignerConverter : XamlDatabaseExportActionMillisecondXamlConverter
    {
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            IEnumerable<XElement> actions = document.Descendants(XName.Get("DatabaseExportAction"))
                                                     .Where(IsOfType<Peldevio.ApplicationFramework.Tools.Action.Action>);
            return CreateParametersForDatabaseExport(actions);
        }

        protected override IEnumerable<XElement> FindActionMethodInfos(XElement actionElement)
        {
            return actionElement.Descendants(XName.Get("ActionMethodInfo"))
                                .Where(IsOfType<ActionMethodInfo>);
        }

        protected override IEnumerable<XElement> FindActionParameterInfos(XElement actionElement)
        {
            return actionElement.Descendants(XName.Get("ActionParameterInfo"))
                                .Where(IsOfType<ActionParameterInfo>);
        }

        /// <summary>
        /// Only the simple type name is compared, as a substring of the xsi:Type value; an element
        /// without that attribute never matches, so every finder here skips it.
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
