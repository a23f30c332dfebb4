/*
 * Rewrites controller files in place. For each path in ControllersToConvert it loads the XML,
 * reads one attribute and asks the controller manager service for the replacement identifier. When
 * one comes back, it writes it onto the elements at a fixed path and saves the file; files without
 * a replacement are not written.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters;

public class ControllerNativeToGen1Converter : ControllerNativeToGenericConverterBase
{
    public ControllerNativeToGen1Converter()
        : base(ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IControllerManagerServiceCF>())
    {
    }

    public override void Convert()
    {
        foreach (var current in ControllersToConvert)
        {
            var doc = XDocument.Load(current);
            var attributeValue = GetAttributeValue(doc, dgk.aair(75416));
            var text = m_ControllerService.Value.GetProgIdFromNativePredecessorProgId(attributeValue);
            if (!IsNullOrEmpty(text))
            {
                IEnumerable<XElement> elements = XmlTraverserHelper.GetElements(doc, dgk.aair(75414), dgk.aair(75375), dgk.aair(75367));
                SetAttributeValue(elements, dgk.aair(75416), text);
                doc.Save(current);
            }
        }
    }
}
