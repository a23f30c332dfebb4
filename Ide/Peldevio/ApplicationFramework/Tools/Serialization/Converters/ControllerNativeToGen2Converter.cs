/*
 * Rewrites controller files in place. For each path in ControllersToConvert it loads the XML,
 * reads one attribute and has the controller manager service turn it into a driver id, and a
 * non-empty id goes on to UpdateDriverAttributes. That method looks up the matching controller.
 * When the lookup finds one, it writes the ProgId, driver format and initialization string onto
 * the elements at a fixed path, then saves. A file is saved only when both lookups succeed.
 */
using System.Xml.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters;

public class ControllerNativeToGen2Converter : ControllerNativeToGenericConverterBase
{
    private readonly Core.Api.Utilities.ILazy<IApplicationSettings> m_ApplicationSettings;

    /// <summary>
    /// The public constructor takes both services lazily from the service container; the private
    /// one receives them directly.
    /// </summary>
    public ControllerNativeToGen2Converter()
        : this(ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IControllerManagerServiceCF>(),
            ServiceContainerCF.GetServiceLazy<IApplicationSettings>())
    {
    }

    private ControllerNativeToGen2Converter(Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IControllerManagerServiceCF> controllerService, Core.Api.Utilities.ILazy<IApplicationSettings> applicationSettings
    )
        : base(controllerService)
    {
        m_ApplicationSettings = applicationSettings;
    }

    public override void Convert()
    {
        foreach (var current in ControllersToConvert)
        {
            var doc = XDocument.Load(current);
            var attributeValue = GetAttributeValue(doc, dgk.aair(75308));
            var text = m_ControllerService.Value.GetInitStringFromProgId(attributeValue);
            if (!IsNullOrEmpty(text))
            {
                UpdateDriverAttributes(doc, current, text);
            }
        }
    }

    private void UpdateDriverAttributes(XDocument doc, string path, string driverId)
    {
        var gEN2Controller = m_ControllerService.Value.GetGEN2Controller(driverId);
        if (gEN2Controller != null)
        {
            var elements = XmlTraverserHelper.GetElements(doc, dgk.aair(75675), dgk.aair(81638), dgk.aair(81618));
            SetAttributeValue(elements, dgk.aair(81606), gEN2Controller.ProgId);
            var driverFormat = gEN2Controller.DriverFormat;
            // The driver format is stored as its ToString text.
            SetAttributeValue(elements, dgk.aair(81597),
                driverFormat.ToString());
            SetAttributeValue(elements, dgk.aair(81578),
                gEN2Controller.DriverInitializationString);
            doc.Save(path);
        }
    }
}
