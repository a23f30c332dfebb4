using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Tools.License
{
    /// <summary>
    /// This is the root element of the license document. 
    /// </summary>
    public class LicenseDesignerView : DesignerViewBase
    {
        /// <summary>
        /// Used as the view type when the root designer is created.
        /// </summary>
        public LicenseDesignerView()
        {
        }
    }
}
