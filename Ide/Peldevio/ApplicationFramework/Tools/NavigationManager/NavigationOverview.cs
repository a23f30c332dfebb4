using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    /// <summary>
    /// The overview window for the NavigationOverview
    /// </summary>
    public partial class NavigationOverview : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the NavigationOverview class.
        /// </summary>
        public NavigationOverview()
        {
            InitializeComponent();
            // The handler is removed again in Dispose, so every instance subscribes exactly once
            // here.
            HelpRequested += NavigationOverview_HelpRequested;
        }

        /// <summary>
        /// Initializes a new instance of the NavigationOverview class.
        /// </summary>
        /// <param name="model">The model for the NavigationOverview</param>
        /// <param name="view">The view for the NavigationOverview</param>
        public NavigationOverview(Syncfusion.Windows.Forms.Diagram.Model model, Syncfusion.Windows.Forms.Diagram.View view)
            : this()
        {
            // Model and view are both handed to the overview control so it can draw the whole
            // diagram of that view.
            overviewControl.Model = model;
            overviewControl.View = view;
        }
        #endregion

        #region Property

        /// <summary>
        /// Sets the model
        /// </summary>
        public Syncfusion.Windows.Forms.Diagram.Model Model
        {
            set { overviewControl.Model = value; }
        }

        /// <summary>
        /// Sets the view
        /// </summary>
        public Syncfusion.Windows.Forms.Diagram.View View
        {
            set { overviewControl.View = value; }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Used to show the help of the control
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The param of the event</param>
        private void NavigationOverview_HelpRequested(object sender, HelpEventArgs e)
        {
            // The help topic key is fixed, so every help request from this pane opens the same
            // navigation manager page.
            Core.Api.Service.ServiceContainerCF.GetService<IHelpSystemService>().ShowHelp("_922_ToolsSoftKeys__Navigation_manager__lbl_Navigation_manager");
        }
        #endregion
    }
}
