/*
 * Base user control for designer pages. InitializeView stores the root designer and component,
 * then calls the overridable AssociateDesignerViewControlsWithGridView hook so subclasses can wire
 * their views. Subclasses read the stored pair through protected getters and can open help through
 * a service taken from the service container.
 */
using Peldevio.ApplicationFramework.Interfaces;

using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Designer;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public class DesignerPageControl : UserControl
    {
        private IDesignerBase rootDesigner = null;

        private IComponent rootComponent = null;

        /// <summary>
        /// Created in InitializeComponent and disposed only when Dispose runs with disposing set to
        /// true.
        /// </summary>
        private IContainer components = null;

        public DesignerPageControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This and RootComponent stay null until InitializeView is called.
        /// </summary>
        protected IDesignerBase RootDesigner => this.rootDesigner;

        protected IComponent RootComponent => this.rootComponent;
        
        /// <summary>
        /// Updates the current designer and component shown by this control.
        /// </summary>
        /// <param name="rootDesigner"> the current designer</param>
        /// <param name="rootComponent">the current component</param>
        public virtual void InitializeView(IDesignerBase rootDesigner, IComponent rootComponent)
        {
            this.rootDesigner = rootDesigner;
            this.rootComponent = rootComponent;

            // The hook runs after both fields are assigned, so overrides can already use
            // RootDesigner and RootComponent.
            AssociateDesignerViewControlsWithGridView(rootDesigner);
        }

        protected virtual void AssociateDesignerViewControlsWithGridView(IDesignerBase designerBase)
        {
        }

        /// <summary>
        /// The base page has no settings and returns false, and subclasses may override this.
        /// </summary>
        public virtual bool ShowSettings()
        {
            return false;
        }

        /// <summary>
        /// Opens the online help for the passed context id.
        /// </summary>
        protected void ShowContextualHelp(string helpID)
        {
            //launch help context unit
            var helpSystemPageService = Core.Api.Service.ServiceContainerCF.GetService<IHelpSystemService>();
            helpSystemPageService.ShowHelp(helpID);
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
