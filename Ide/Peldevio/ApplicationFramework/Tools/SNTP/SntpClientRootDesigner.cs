namespace Peldevio.ApplicationFramework.Tools.SNTP
{
    using Peldevio.ApplicationFramework.Controls.Designer;

    /// <summary>
    /// SNTPClient Designer Class 
    /// </summary>
    public class SntpClientRootDesigner : DesignerBase
    {
        /// <summary>
        /// Initializes the  Designer
        /// </summary>
        public SntpClientRootDesigner()
            : base(typeof(SntpClientDesignerView))
        {
        }
    }
}
