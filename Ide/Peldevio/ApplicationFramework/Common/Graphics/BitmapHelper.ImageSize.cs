using Peldevio.ApplicationFramework.Controls.ActionMenu;
using Size = System.Windows.Size;

namespace Peldevio.ApplicationFramework.Common.Graphics
{
    public partial class BitmapHelper
    {
        /// <summary>
        /// The largest size an image is decoded at: the maximum image size the controls allow.
        /// </summary>
        private static Size GetMaximumImageSize()
        {
            return new Size(ActionMenuHostCF.MaximumImageWidth, ActionMenuHostCF.MaximumImageHeight);
        }
    }
}
