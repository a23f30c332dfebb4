/*
 * Abstract ThirdPartyHost for BaseObject content that maps its content size onto the hosted
 * Windows Forms control's integer width and height, and skips the base bounds calculation when
 * IsTargetPC is true.
 */
using log4net;
using Peldevio.ApplicationFramework.Common;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public abstract class ThirdPartyRenderableContentHost : ThirdPartyHost<BaseObject>
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ThirdPartyRenderableContentHost));

        protected override System.Windows.Size ContentSize
        {
            get
            {
                Size size = new Size(m_HostedControl.Width, m_HostedControl.Height);
                return new System.Windows.Size(size.Width, size.Height);
            }
            set
            {
                // Fractional sizes are truncated toward zero (120.7 gives 120) before the
                // design-time bitmap is invalidated.
                m_HostedControl.Width = (int)value.Width;
                m_HostedControl.Height = (int)value.Height;
                InvalidateDesignTimeBitmap();
            }
        }

        /// <inheritdoc/>
        protected override void CalculateContentBounds()
        {
            // On the target PC the earlier bounds are left unchanged.
            if (IsTargetPC)
            {
                return;
            }

            base.CalculateContentBounds();
        }
    }
}
