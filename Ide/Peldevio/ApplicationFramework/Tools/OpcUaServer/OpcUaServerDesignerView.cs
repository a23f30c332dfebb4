using Peldevio.ApplicationFramework.Controls.Designer;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    /// <summary>
    /// Empty view type handed to the root designer's base constructor.
    /// </summary>
    public class OpcUaServerDesignerView : DesignerViewBase
    {
    }
}
