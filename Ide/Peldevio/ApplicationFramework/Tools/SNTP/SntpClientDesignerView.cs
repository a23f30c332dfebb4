namespace Peldevio.ApplicationFramework.Tools.SNTP
{
    using Peldevio.ApplicationFramework.Controls.Designer;

    /// <summary>
    /// SNTP Client Root Designer's View class 
    /// </summary>
    public class SntpClientDesignerView : DesignerViewBase
    {
    }
}
