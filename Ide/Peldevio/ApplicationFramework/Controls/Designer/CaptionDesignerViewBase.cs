using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Designer
{
    /// <summary>
    /// A designer view with a caption on top that names the document.
    /// </summary>
    public class CaptionDesignerViewBase : DesignerViewBase
    {
        private readonly System.Windows.Forms.Label caption = new System.Windows.Forms.Label { Dock = DockStyle.Top, AutoSize = false, Height = 24 };

        public CaptionDesignerViewBase()
        {
            Controls.Add(caption);
        }

        protected override void InitializeView()
        {
            base.InitializeView();
            var root = DesignerHost != null ? DesignerHost.RootComponent : null;
            caption.Text = root != null && root.Site != null ? root.Site.Name : string.Empty;
        }
    }
}
