/*
 * Defines a designer view that adds nothing to DesignerViewBase, and its constructor does no work.
 */
using Peldevio.ApplicationFramework.Controls.Designer;

namespace Peldevio.ApplicationFramework.Tools.KeyPanel
{
    public class KeyPanelConfigDesignerView : DesignerViewBase
    {
        public KeyPanelConfigDesignerView()
        {
        }
    }
}
