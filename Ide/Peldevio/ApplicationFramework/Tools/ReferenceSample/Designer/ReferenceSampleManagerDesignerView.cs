/*
 * Shows the items of a ReferenceSampleManager in an editable banded grid inside the designer.
 * InitializeView binds the grid to the view's binding source and then points that source at the
 * manager's item list, which it reaches through the root designer. OnLoad then reports the grid's
 * selected object.
 */
using System;
using DevExpress.XtraGrid.Views.BandedGrid;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.ReferenceSample.Designer;

namespace Peldevio.ApplicationFramework.Tools.ReferenceSample.Designer
{
    public partial class ReferenceSampleManagerDesignerView : CaptionDesignerViewBase
    {
        public ReferenceSampleManagerDesignerView()
        {
            InitializeComponent();
        }

        protected override void InitializeView()
        {
            base.InitializeView();

            this.designerGrid.DataSource = this.DesignerBindingSource;

            // The cast throws if this view is hosted by a different root designer type.
            var designerRoot = (ReferenceSampleManagerRootDesigner)this.RootDesigner;

            this.designerViewControl.InitializeDataGridView(designerRoot);
            this.DesignerBindingSource.DataSource = ((ReferenceSampleManager)designerRoot.Component).ReferenceSampleItems;
           
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SelectObject(this.designerGrid.GetSelectedObject());
        }
       
    }
}
