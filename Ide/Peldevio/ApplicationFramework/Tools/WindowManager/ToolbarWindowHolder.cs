/*
 * Adapts a WinForms toolbar control to the window-holder model: Show and Hide run the base
 * versions, no-ops in WindowHolder, then call the control's Show and Hide, and Visible reports the
 * control's Visible flag.
 */
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    public class ToolbarWindowHolder : WindowHolder
    {
        #region Member variables

        /// <summary>
        /// Can be null; then Show and Hide do nothing extra and Visible returns the base value,
        /// true.
        /// </summary>
        private readonly Control toolbarObject;

        #endregion

        #region Constructor

        public ToolbarWindowHolder(Control toolbarControl)
        {
            toolbarObject = toolbarControl;
        }
        #endregion

        #region Overriden IWindow implementation

        protected override void Show()
        {
            base.Show();

            if (toolbarObject != null)
            {
                toolbarObject.Show();
            }
        }

        protected override void Hide()
        {
            base.Hide();

            if (toolbarObject != null)
            {
                toolbarObject.Hide();
            }
        }

        protected override bool Visible
        {
            get
            {
                if (toolbarObject != null)
                {
                    return toolbarObject.Visible;
                }

                return base.Visible;
            }
        }

        #endregion

    }
}
