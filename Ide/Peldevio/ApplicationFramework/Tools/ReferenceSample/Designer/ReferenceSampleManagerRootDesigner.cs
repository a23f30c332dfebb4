/*
 * Root designer for a ReferenceSampleManager component that hands
 * ReferenceSampleManagerDesignerView to its base. The view in turn casts RootDesigner back to this
 * class to reach the manager's items.
 */
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.ReferenceSample.Designer;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ReferenceSample.Designer
{
    public class ReferenceSampleManagerRootDesigner : DesignerBase
    {
        public ReferenceSampleManagerRootDesigner() : base(typeof(ReferenceSampleManagerDesignerView)) { }

        protected override void LoadCompleted()
        {
            base.LoadCompleted();
            ReferenceSampleManager manager = (ReferenceSampleManager)this.Component;
        }

        protected override void LoadViewCompleted()
        {
            base.LoadViewCompleted();
            // The cast throws unless the base built its view from the type passed in the
            // constructor.
            ReferenceSampleManagerDesignerView view = (ReferenceSampleManagerDesignerView)this.DesignerView;
        }

    }
}
