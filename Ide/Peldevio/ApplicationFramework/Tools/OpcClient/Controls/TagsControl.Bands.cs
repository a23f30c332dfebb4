using System;
using System.Collections.Generic;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TagsControl
    {
        // The bands the other parts use by these names (tag, scaling, others and historian columns);
        // the designer file holds only general, data exchange, array, data type and variable bands.
        private GridBand tagsBand;
        private GridBand scalingColumnsBand;
        private GridBand othersColumnsBand;
        private GridBand bandHistorian;

        // One column per controller, kept by AddedControllerColumn/DeletingControllerColumn; its
        // cells are the ones checked for unsynchronized values.
        private readonly List<GridColumn> gridColumns = new List<GridColumn>();

        // Set once the grid has shown the first global controller's tags.
        private bool initialized;

        // The choices of the trigger, poll group and index register cells.
        private RepositoryItemLookUpEdit repositoryItemLookUpEditDataTrigger;
        private RepositoryItemLookUpEdit repositoryItemLookUpEditReadGroup;
        private RepositoryItemLookUpEdit repositoryItemLookUpEditSignalItemIndex;

        /// <summary>
        /// Creates the bands that the designer file does not create; AddGridBands puts them in the view.
        /// </summary>
        private void InitializeBands()
        {
            tagsBand = new GridBand { Name = nameof(tagsBand), Caption = nameof(tagsBand) };
            scalingColumnsBand = new GridBand { Name = nameof(scalingColumnsBand), Caption = nameof(scalingColumnsBand) };
            othersColumnsBand = new GridBand { Name = nameof(othersColumnsBand), Caption = nameof(othersColumnsBand) };
            bandHistorian = new GridBand { Name = nameof(bandHistorian), Caption = nameof(bandHistorian) };
        }

        /// <summary>
        /// A direction value (an enum) is shown by the combo box as it is.
        /// </summary>
        private void repositoryItemDirectionImageComboBox_FormatEditValue(object sender, ConvertEditValueEventArgs e)
        {
            e.Handled = e.Value is Enum;
        }

        private void repositoryItemDirectionImageComboBox_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            e.DisplayText = Convert.ToString(e.Value);
        }

        private void descriptionRepositoryItemLookUpEdit_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            e.DisplayText = Convert.ToString(e.Value);
        }

        private void retentiveRepositoryItemRetentiveEdit_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            e.DisplayText = (e.Value as Interfaces.IDataItemBase)?.Name ?? Convert.ToString(e.Value);
        }

        /// <summary>
        /// The trigger column's choices follow the global controller's trigger list.
        /// </summary>
        private void OnTriggersListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            RefreshTriggerDataSource();
        }

        /// <summary>
        /// A newly loaded project brings its own triggers and poll groups.
        /// </summary>
        private void OnProjectLoaded(object sender, EventArgs e)
        {
            RefreshTriggerDataSource();
            RefreshPollGroupDataSource();
        }

        /// <summary>
        /// Creates the trigger, poll group and index register editors; their lists are set by the
        /// Refresh*DataSource methods. Triggers and poll groups are chosen as objects, index
        /// registers by number.
        /// </summary>
        private void InitializeLookUpEdits()
        {
            repositoryItemLookUpEditDataTrigger = new RepositoryItemLookUpEdit { Name = nameof(repositoryItemLookUpEditDataTrigger), DisplayMember = "Name" };
            repositoryItemLookUpEditReadGroup = new RepositoryItemLookUpEdit { Name = nameof(repositoryItemLookUpEditReadGroup), DisplayMember = "Name" };
            repositoryItemLookUpEditSignalItemIndex = new RepositoryItemLookUpEdit { Name = nameof(repositoryItemLookUpEditSignalItemIndex), DisplayMember = nameof(IndexRegisterInfo.Name), ValueMember = nameof(IndexRegisterInfo.Index) };
            repositoryItemLookUpEditDataTrigger.CustomDisplayText += OnDataTriggerCustomDisplayText;
            repositoryItemLookUpEditReadGroup.CustomDisplayText += OnUserPollGroupCustomDisplayText;
        }

        /// <summary>
        /// Pasted rows are new or changed tags, so the grid shows its list again.
        /// </summary>
        private void NoOpcGridView_DataPasted(object sender, EventArgs e)
        {
            RefreshDevExpressGridBindingSource();
        }
    }
}
