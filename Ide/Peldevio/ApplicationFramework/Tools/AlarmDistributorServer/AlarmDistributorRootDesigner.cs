/*
 * Designer for the alarm distributor root, which hands AlarmDistributorDesignerView to
 * DesignerBase so the base class builds that view.
 */
using Peldevio.ApplicationFramework.Controls.Designer;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    /// <summary> 
    /// AlarmDistributorServerRoot의 Designer기능을 한다.
    /// </summary>
    public class AlarmDistributorRootDesigner : DesignerBase
    {
        #region Constructor

        public AlarmDistributorRootDesigner()
            : base(typeof(AlarmDistributorDesignerView))
        {
        }

        #endregion
    }
}
