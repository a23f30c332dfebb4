/*
 * Hosts a grid that edits the global controller's DataTriggers list; InitializeView binds the
 * binding source after base initialization, and new grid rows become DataTrigger objects. Until
 * InitializeView runs, the binding source has no data source.
 */
using System.ComponentModel;
using DevExpress.XtraGrid;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TriggersControl : ControllerDesignerPageControl
    {
        public TriggersControl()
        {
            InitializeComponent();
            // Filtering on the name column compares displayed text rather than underlying cell
            // values.
            triggerNameGridColumn.FilterMode = ColumnFilterMode.DisplayText;
        }

        public override void InitializeView(IDesignerBase rootDesigner, IComponent rootComponent)
        {
            base.InitializeView(rootDesigner, rootComponent);
            InitializeBindingSource();
        }

        protected override void AssociateDesignerViewControlsWithGridView(IDesignerBase designerBase)
        {
            designerViewControl1.InitializeDataGridView(designerBase);
        }

        private void InitializeBindingSource()
        {
            _controllerBindingSource.DataSource = GlobalController;
            _controllerBindingSource.DataMember = "DataTriggers";
            _controllerBindingSource.AllowNew = true;
            _controllerBindingSource.AddingNew += OnControllerBindingSourceAddingNew;
        }

        private void OnControllerBindingSourceAddingNew(object sender, AddingNewEventArgs e)
        {
            // AddingNew supplies the object for each row added in the grid, so every added row is
            // a DataTrigger.
            e.NewObject = new DataTrigger();
        }
    }
}
