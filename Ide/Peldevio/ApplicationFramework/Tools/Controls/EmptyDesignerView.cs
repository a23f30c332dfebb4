/*
 * A designer view that adds nothing to DesignerViewBase and shows no content.
 */
using Peldevio.ApplicationFramework.Controls.Designer;

namespace Peldevio.ApplicationFramework.Tools.Controls
{
    public class EmptyDesignerView : DesignerViewBase
    {
        public EmptyDesignerView()
        {
        }
    }
}
