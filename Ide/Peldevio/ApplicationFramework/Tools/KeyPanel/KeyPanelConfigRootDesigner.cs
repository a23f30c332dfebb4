/*
 * Declares a root designer that passes KeyPanelConfigDesignerView to DesignerBase as its view type
 * and adds nothing else.
 */
using Peldevio.ApplicationFramework.Controls.Designer;

namespace Peldevio.ApplicationFramework.Tools.KeyPanel
{
    public class KeyPanelConfigRootDesigner : DesignerBase
    {
        public KeyPanelConfigRootDesigner() : base(typeof(KeyPanelConfigDesignerView))
        {
        }
    }
}
