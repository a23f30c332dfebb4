/*
 * Shows tags in a banded designer grid and checks whether any tag's OPC UA controller values are
 * out of sync, which decides whether the sync button is shown. InitializeView subscribes to
 * trigger, structured-tag and project-load events, then fills the lookup editors for direction,
 * trigger, poll group and index. The sync check pairs every bound item with every grid column and
 * maps each column's field name to a data source container. An initialized flag, shared by
 * OnVisibleChanged and SelectGlobalController, lets whichever first sees rows in the binding
 * source run that check.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraGrid.Views.Grid;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Peldevio.ApplicationFramework.Tools.OpcClient.Properties;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    /// <summary>
    /// Interface of Tag list
    /// </summary>
    public partial class TagsControl : MultiControllersDesignerPageControl
    {
        /// <summary>
        /// Grid view
        /// </summary>
        protected override GridView GridView { get { return bandedGridView; } }
        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="rootDesigner"></param>
        /// <param name="rootComponent"></param>
        public override void InitializeView(IDesignerBase rootDesigner, IComponent rootComponent)
        {
            base.InitializeView(rootDesigner, rootComponent);

            Initialize();

            GlobalController.Triggers.ListChanged += OnTriggersListChanged;

            ((IBindingList)GlobalController.GlobalStructuredTags).ListChanged += OnGlobalStructuredTagsListChanged;

            ProjectManager.ProjectLoaded += OnProjectLoaded;

            // Fill each lookup editor's data source; the index source is only assigned while still
            // null, so later calls keep the first list.
            RefreshDataExchangeDirectionDataSource();
            RefreshTriggerDataSource();
            RefreshPollGroupDataSource();
            RefreshIndexDataSource();

            // Hooked last so the first sync check waits until the binding source actually holds
            // rows; SelectGlobalController unhooks itself after its first non-empty change.
            bindingSource.ListChanged += SelectGlobalController;
        }

        /// <summary>
        /// Associate DesignerViewControls With GridView
        /// </summary>
        /// <param name="designerBase"></param>
        protected override void AssociateDesignerViewControlsWithGridView(IDesignerBase designerBase)
        {
            designerViewControl.InitializeDataGridView(designerBase);
        }

        /// <summary>
        /// On visible changed
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (Visible)
            {
                // Runs only on the first time the control is visible with rows and the flag is
                // still unset; showing the control again later does nothing. Unlike
                // SelectGlobalController, this path also sets the button's Enabled state.
                if (!initialized && bindingSource.Count > 0)
                {
                    initialized = true;
                    designerViewControl.ShowSyncButton = IsUnsynChangedValuesInGlobalContrller();
                    designerViewControl.SyncButton.Enabled = designerViewControl.ShowSyncButton;
                }
            }
        }

        private void SelectGlobalController(object sender, ListChangedEventArgs e)
        {
            // Returns without unsubscribing when OnVisibleChanged has already set the flag.
            if (initialized)
            {
                return;

            }

            // Changes that leave the list empty are ignored, so the handler stays attached and
            // keeps waiting for rows.
            if (bindingSource.Count == 0)
            {
                return;
            }
            initialized = true;

            bindingSource.ListChanged -= SelectGlobalController;
            designerViewControl.ShowSyncButton = IsUnsynChangedValuesInGlobalContrller();
        }

        private bool IsUnsynChangedValuesInGlobalContrller()
        {
            //if exist modified values
            if (gridColumns == null || gridColumns.Count <= 0)
            {
                return false;
            }

            var unsynChangedValues = new List<(IGlobalDataItem item, GridColumn column)>();

            IEnumerable<IGlobalDataItem> globalStructuredTagItems =
                GetStructedTagItem();

            // Cross product of items and columns: with 3 items and 4 columns SetWarningVisibility
            // runs 12 times, and the result is true if at least one pair matches.
            foreach (var unsynChangedValue in from item in globalStructuredTagItems from column in gridColumns where SetWarningVisibility(item, column.FieldName) select (item, column))
            {
                unsynChangedValues.Add(unsynChangedValue);
            }

            return unsynChangedValues.Count > 0;
        }

        private IEnumerable<IGlobalDataItem> GetStructedTagItem()
        {
            // OfType skips bound rows that do not implement IGlobalDataItem.
            return bindingSource.OfType<IGlobalDataItem>();
        }

        private void UpdateToolStripBottomUnderTagFilter()
        {
            // Rebuilt from scratch so pairs that have since been synced drop out of the list.
            m_dataItemNames.Clear();

            foreach (var item in GetStructedTagItem())
            {
                foreach (var col in gridColumns)
                {
                    if (SetWarningVisibility(item, col.FieldName))
                    {
                        m_dataItemNames.Add((item, col.FieldName));
                    }
                }
            }
            // Redraws the grid after the list is rebuilt, then recomputes the sync-button state
            // with a second pass over the same items and columns.
            bandedGridView.RefreshData();
            designerViewControl.ShowSyncButton = IsUnsynChangedValuesInGlobalContrller();
        }

        /// <summary>
        /// Set warning visibility
        /// </summary>
        /// <param name="globalDataItem"></param>
        /// <param name="properyName"></param>
        /// <returns></returns>
        private bool SetWarningVisibility(IGlobalDataItem globalDataItem, string properyName)
        {
            // The column's field name selects the controller; unresolved names and non-OPC UA
            // containers yield false.
            IDataSourceContainer dataSourceContainer = GetControllerFromString(properyName);
            if (dataSourceContainer == null || dataSourceContainer.DataSourceType != DataSourceType.OpcUa)
            {
                return false;
            }

            // Any stops at the first unsynced sub-item; an item with no sub-items yields false.
            return globalDataItem.GlobalDataSubItems.Any(subItem => HasUnsyncedChange(subItem, dataSourceContainer, properyName));
        }

        #region
        private void DragToShowGridBand(object sender, DevExpress.XtraGrid.Views.Base.DragObjectDropEventArgs e)
        {
            // Only dragged bands matter; dropped columns are ignored.
            if (!(e.DragObject is GridBand gridBand))
            {
                return;
            }

            // Keeps the menu check mark in step with the band's visibility after it is dragged in
            // or out.
            SetCheckedOfSplitButtonMenu(gridBand);
        }

        private void SetCheckedOfSplitButtonMenu(GridBand gridBand)
        {
            // bandGeneral has no menu item, so dragging it changes no check state.
            if (gridBand == scalingColumnsBand)
            {
                scalingColumnsMenuItem.Checked = gridBand.Visible;
            }
            else if (gridBand == bandDataExchange)
            {
                dataExchangeColumnsMenuItem.Checked = gridBand.Visible;
            }
            else if (gridBand == othersColumnsBand)
            {
                othersColumnsMenuItem.Checked = gridBand.Visible;
            }
        }
        private void AddGridBands()
        {
            // Order matters here: each band is appended, so this sequence sets their left-to-right
            // order, and the Contains check skips bands already present.
            AddGridBand(scalingColumnsBand);

            AddGridBand(bandDataExchange);

            AddGridBand(bandGeneral);

            AddGridBand(othersColumnsBand);
        }

        private void AddGridBand(GridBand band)
        {
            if (!bandedGridView.Bands.Contains(band))
            {
                bandedGridView.Bands.Add(band);
            }
        }
        #endregion
        #region Design Control

        private void UpdateGridBand()
        {
            AddGridBands();

            // Binds the menu check state to the band's Visible property and updates on property
            // change, so toggling an item shows or hides its band immediately. The bindings are
            // added before the settings are applied below.
            scalingColumnsMenuItem.DataBindings.Add("Checked", scalingColumnsBand, "Visible", false, DataSourceUpdateMode.OnPropertyChanged);
            dataExchangeColumnsMenuItem.DataBindings.Add("Checked", bandDataExchange, "Visible", false, DataSourceUpdateMode.OnPropertyChanged);
            othersColumnsMenuItem.DataBindings.Add("Checked", othersColumnsBand, "Visible", false, DataSourceUpdateMode.OnPropertyChanged);

            scalingColumnsBand.Visible = ApplicationFrameworkSettingsCF.ShowScalingColumns;

            bandDataExchange.Visible = ApplicationFrameworkSettingsCF.ShowDataExchangeColumns;

            othersColumnsBand.Visible = ApplicationFrameworkSettingsCF.ShowOthersColumns;

            // Catches band visibility changes made by dragging in the grid rather than through the
            // menu.
            bandedGridView.DragObjectDrop += DragToShowGridBand;
        }

        private void RefreshTriggerDataSource()
        {
            repositoryItemLookUpEditDataTrigger.DataSource = GetTriggers();
        }

        private void RefreshPollGroupDataSource()
        {
            repositoryItemLookUpEditReadGroup.DataSource = FilterPollGroupService(this.GlobalController.PollGroups);
        }

        private IEnumerable<IPollGroup> FilterPollGroupService(IEnumerable<IPollGroup> pollGroups)
        {
            // Only predicates from active filters are passed to WhereAll; ToArray turns the result
            // into a fixed array instead of a query evaluated again later.
            var funcs = _pollGroupServiceIde.Value.PollGroupFilter.Filters.Where(filter => filter.IsActive).Select(filter => filter.Filter);
            return pollGroups.WhereAll(funcs).ToArray();
        }


        private void RefreshIndexDataSource()
        {
            if (repositoryItemLookUpEditSignalItemIndex.DataSource != null)
            {
                return;
            }

            repositoryItemLookUpEditSignalItemIndex.DataSource = IndexRegisterInfosWithNone;
        }

        #endregion

        private List<IDataTrigger> GetTriggers()
        {
            var noneDataTrigger = DataTrigger.None;
            var triggers = this.GlobalController.Triggers;

            // Capacity is one more than the trigger count to make room for the None entry.
            var result = new List<IDataTrigger>(triggers.Count + 1);

            // None goes first so the lookup offers an empty choice at the top: two triggers t1 and
            // t2 give [None, t1, t2].
            result.Add(noneDataTrigger);
            foreach (var trigger in triggers)
            {
                result.Add(trigger);
            }
            return result;
        }
    }
}
