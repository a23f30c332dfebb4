using System;
using System.Collections.Generic;
using DevExpress.XtraEditors.Controls;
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

        // One column per controller, kept by AddedControllerColumn/DeletingControllerColumn.
        private readonly List<GridColumn> gridColumns = new List<GridColumn>();

        // The columns whose cells are checked for unsynchronized values.
        private List<GridColumn> baseColumns;

        // Set once the grid has shown the first global controller's tags.
        private bool initialized;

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
        /// The name cell's button ends the edit and writes the name to the tag.
        /// </summary>
        private void repositoryItemButtonEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            bandedGridView.CloseEditor();
            bandedGridView.UpdateCurrentRow();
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
    }
}
