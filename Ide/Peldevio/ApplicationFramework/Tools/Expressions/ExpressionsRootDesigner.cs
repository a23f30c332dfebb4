/*
 * Defines the designer for the expressions root, which creates an ExpressionsDesignerView. That
 * view only sets up a component container and font-based auto-scaling, and disposes the container
 * with itself.
 */
using System.ComponentModel;

using Peldevio.ApplicationFramework.Controls.Designer;

namespace Peldevio.ApplicationFramework.Tools.Expressions
{
    public class ExpressionsRootDesigner : DesignerBase
    {
        #region Konstruktor

        /// <summary>
        /// The base designer receives the view type rather than an instance.
        /// </summary>
        public ExpressionsRootDesigner()
            : base(typeof(ExpressionsDesignerView)) { }

        #endregion        
    }

    public class ExpressionsDesignerView : CaptionDesignerViewBase
    {
        #region Private Felder

        private System.ComponentModel.IContainer components;

        #endregion        

        #region Konstruktor

        public ExpressionsDesignerView()
        {
            InitializeComponent();
        }
        #endregion

        #region Methoden

        /// <summary>
        /// Ressourcen freigeben.
        /// </summary>
        /// <param name="disposing">true wenn verwaltete Ressourcen gelöscht
        /// werden sollen; andernfalls false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The container must exist before Dispose can release it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
     #endregion
    }
}
