using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Designer
{
    /// <summary>
    /// The view of a tool's document, created by its root designer (<see cref="DesignerBase"/>);
    /// derived views build their content in <see cref="InitializeView"/>, once the designer is known.
    /// </summary>
    public class DesignerViewBase : UserControl, IDesignerView, IDesignerViewUI
    {
        private IDesignerBase designer;

        #region Properties

        public IDesignerBase Designer
        {
            get { return designer; }
            set
            {
                designer = value;
                if (designer != null)
                {
                    InitializeView();
                }
            }
        }

        protected DesignerBase RootDesigner
        {
            get { return designer as DesignerBase; }
        }

        protected IPeldevioDesignerHost DesignerHost
        {
            get { return designer != null ? designer.DesignerHost : null; }
        }

        protected virtual bool SupportsSettings
        {
            get { return false; }
        }

        public BitmapSource DesignerBitmap { get; set; }

        #endregion

        #region Methods

        protected virtual void InitializeView()
        {
        }

        /// <summary>
        /// Sets up a new document; false when it could not be set up.
        /// </summary>
        protected virtual bool InitNewDesigner()
        {
            return true;
        }

        protected virtual bool ShowSettings()
        {
            return false;
        }

        protected virtual void Activate()
        {
        }

        protected virtual void Deactivate()
        {
        }

        protected virtual void Close()
        {
        }

        #endregion

        #region IDesignerViewUI Members

        bool IDesignerViewUI.InitNewDesigner()
        {
            return InitNewDesigner();
        }

        bool IDesignerViewUI.SupportsSettings
        {
            get { return SupportsSettings; }
        }

        bool IDesignerViewUI.ShowSettings()
        {
            return ShowSettings();
        }

        void IDesignerViewUI.Activate()
        {
            Activate();
        }

        void IDesignerViewUI.Deactivate()
        {
            Deactivate();
        }

        void IDesignerViewUI.Close()
        {
            Close();
        }

        #endregion
    }
}
