/*
 * Adapts a ribbon control to the window-holder model: Show and Hide first run the base versions,
 * which do nothing in WindowHolder, then forward to the ribbon, and Visible reports the ribbon's
 * own visibility.
 */
using Peldevio.ApplicationFramework.Controls.Ribbon;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    public class RibbonWindowHolder : WindowHolder
    {
        #region Member variables

        /// <summary>
        /// May be null, in which case Show and Hide only run the base and Visible falls back to the
        /// base value, true.
        /// </summary>
        private readonly RibbonControl ribbonObject;

        #endregion

        #region Constructor

        public RibbonWindowHolder(RibbonControl ribbonControl)
        {
            ribbonObject = ribbonControl;
        }
        #endregion

        #region Overriden IWindow implementation

        protected override void Show()
        {
            base.Show();

            if (ribbonObject != null)
            {
                ribbonObject.Show();
            }
        }

        protected override void Hide()
        {
            base.Hide();

            if (ribbonObject != null)
            {
                ribbonObject.Hide();
            }
        }

        protected override bool Visible
        {
            get
            {
                if (ribbonObject != null)
                {
                    return ribbonObject.IsVisible;
                }
                
                return base.Visible;
            }
        }

        #endregion
    }
}
