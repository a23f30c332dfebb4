/*
 * Declares the web server root designer, which passes EmptyDesignerView to DesignerBase as its
 * view type; the settings page adds this type to create the web server item.
 */
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Tools.Controls;

namespace Peldevio.ApplicationFramework.Tools.WebServer
{
    public class WebServerRootDesigner : DesignerBase
    {
        public WebServerRootDesigner() : base(typeof(EmptyDesignerView))
        {
        }
    }
}
