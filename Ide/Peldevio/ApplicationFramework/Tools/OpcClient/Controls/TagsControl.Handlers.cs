using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Api.Service;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Resources.Texts;
using IWindow = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindow;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TagsControl
    {
        // The load and save buttons whose handlers Dispose detaches; no part of this version
        // creates them, so they stay null unless a page adds them.
        private BarButtonItem nog;
        private BarButtonItem noh;
        private BarButtonItem noi;
        private BarButtonItem noj;

        /// <summary>
        /// Loading tags is the import of the complete tag list.
        /// </summary>
        private void LoadDataItemButton_Clicked(object sender, ItemClickEventArgs e)
        {
            ImportCompleteOpcTagListClick(sender, e);
        }

        /// <summary>
        /// Loading a controller's tag tree is the import of the button's controller tags.
        /// </summary>
        private void LoadTreeDataItemButton_Clicked(object sender, ItemClickEventArgs e)
        {
            ImportTagsItemClick(sender, e);
        }

        /// <summary>
        /// Loading a controller's leaf tags is the same import of the button's controller tags.
        /// </summary>
        private void LoadLeavesDataItemButton_Clicked(object sender, ItemClickEventArgs e)
        {
            ImportTagsItemClick(sender, e);
        }

        /// <summary>
        /// Saving tags is the export of the complete tag list.
        /// </summary>
        private void SaveDataItemButton_Clicked(object sender, ItemClickEventArgs e)
        {
            ExportCompleteOpcTagListClick(sender, e);
        }

        /// <summary>
        /// The designer view's synchronize button runs the same synchronization as a
        /// controller's synchronize item.
        /// </summary>
        private void OnOpcGridViewSyncButtonClick(object sender, EventArgs e)
        {
            DeleteUnusedTagsForContextDynamicRoutedEvent(sender, null);
        }

        /// <summary>
        /// A controller's structured tag button browses that controller and imports its tags.
        /// </summary>
        private async void ButtonClick(object sender, ItemClickEventArgs e)
        {
            await BrowseAndImport(GetControllerFromButton(e.Item as BarButtonItem), _projectManager.Value.Project.StructuredTagsEnabled);
        }

        /// <summary>
        /// The choice lists of the grid's editors.
        /// </summary>
        private void InitializeRepositoryItems()
        {
            PrepareAccessRights();
        }

        /// <summary>
        /// The audit trail, OPC UA server and project listeners; Dispose removes them.
        /// </summary>
        private void InitializeEventHandlers()
        {
            AddAuditTrailListener();
            AddOpcUaServerListener();
            AddProjectListener();
        }

        private void UninstallModelHandlers()
        {
            RemoveProjectListener();
        }

        private void UninstallPropertyHandlers()
        {
            RemoveAuditTrailListener();
        }

        private void UninstallSelectionHandlers()
        {
            RemoveOpcUaServerListener();
        }

        /// <summary>
        /// The current project, whose property changes the page listens to.
        /// </summary>
        private INotifyPropertyChanged Project => _projectManager.Value.Project as INotifyPropertyChanged;

        /// <summary>
        /// A controller added to the project shows its column in the grid.
        /// </summary>
        private void ShowControllerColumn(IDataSourceContainer controller)
        {
            GridColumn column = FindControllerColumn(controller.Name);
            if (column != null)
            {
                column.Visible = true;
            }
        }

        /// <summary>
        /// The removed-component cell's button removes the selected tags.
        /// </summary>
        private void RemoveTags()
        {
            designerViewControl.DeleteSelectedRows();
        }


        /// <summary>
        /// A structured tag instance's tags belong to the controller it names.
        /// </summary>
        private bool TagsInStructuredTagInstanceBelongsToDataSourceContainer(IStructuredTagInstance instance, IDataSourceContainer dataSourceContainer)
        {
            return instance.ControllerName == dataSourceContainer.Name;
        }

        /// <summary>
        /// Structured tags are imported from OPC UA clients of a project with structured tags enabled
        /// (the synchronize button's rule).
        /// </summary>
        private bool DoesDataSourceContainerMatchStructuredTagFilters(IDataSourceContainer dataSourceContainer)
        {
            return _projectManager.Value.Project.StructuredTagsEnabled && dataSourceContainer.DataSourceType == DataSourceType.OpcUaClient;
        }

        /// <summary>
        /// The direction cells offer the access rights again (every one but None).
        /// </summary>
        private void RefreshDataExchangeDirectionDataSource()
        {
            repositoryItemDirectionImageComboBox.Items.Clear();
            PrepareAccessRights();
        }

        /// <summary>
        /// A sub-item's address on an OPC UA controller is unsynchronized while its data item
        /// there is still addressed by browse name: the synchronization (ResolveOpcUaTagNamesAsync)
        /// rewrites a resolved address to the node id form, which starts with '='.
        /// </summary>
        private bool HasUnsyncedChange(IGlobalDataSubItem subItem, IDataSourceContainer dataSourceContainer, string propertyName)
        {
            return subItem.DataItems.Any(dataItem => dataItem.DataSourceContainer == dataSourceContainer
                && !string.IsNullOrEmpty(dataItem.ItemID) && !dataItem.ItemID.StartsWith("="));
        }

        /// <summary>
        /// A controller shown in the grid gets its buttons in the add menu: adding tags from its
        /// OPC server and synchronizing them.
        /// </summary>
        private void CreateConvertToOpcUaServerItem(IDataSourceContainer controller)
        {
            AddStructuredTagSoicButton(controller);
            DataConfigurationService_OpcClientDataSourceStructureChanged(controller);
        }

        /// <summary>
        /// The IDE's messages are its error list window.
        /// </summary>
        private void GoToMessagesPage()
        {
            IWindow window = ServiceContainerCF.GetServiceSafe<IWindowServiceIde>()?.ToolWindows.FirstOrDefault(x => x.Title == TextsIde.ErrorList);
            window?.Show();
        }

        /// <summary>
        /// The exposure column applies while the project's OPC UA server is enabled.
        /// </summary>
        private void UpdateOpcUaNamespaceIndexBand()
        {
            npb.Visible = _opcUaServerServiceIde.Value.IsOpcUaServerEnabledInProject();
        }

        /// <summary>
        /// Turning structured tags on or off in the project adds or removes the controllers'
        /// structured tag and synchronize buttons.
        /// </summary>
        private void ProjectOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "StructuredTagsEnabled")
            {
                return;
            }

            foreach (IDataSourceContainer controller in OpcClientService.Controllers.Where(c => _protectableItemService.Value.IsVisible(c)))
            {
                RemoveButtonFromDataSourceContainerIfItGetsDeleted(controller);
                CreateConvertToOpcUaServerItem(controller);
            }
        }

        /// <summary>
        /// A cell needs synchronizing when the tag's data item on the column's controller has an
        /// address the synchronization could not resolve.
        /// </summary>
        private bool CellDependsOnSyncRequiredTags(IGlobalDataItem dataItem, string fieldName, IDictionary<string, IDataSourceContainer> fieldNameToDataSourceContainer, HashSet<string> variableNames)
        {
            if (!fieldNameToDataSourceContainer.TryGetValue(fieldName, out IDataSourceContainer container) || container == null)
            {
                return false;
            }

            return dataItem.GlobalDataSubItems.SelectMany(subItem => subItem.DataItems)
                .Any(item => item.DataSourceContainer == container && variableNames.Contains(item.ItemID));
        }

        /// <summary>
        /// The tag's data item on the column's controller gives its name to the tag's names under
        /// that controller; false when the tag has no data item there.
        /// </summary>
        private bool SetDataNameIfPossible(IGlobalDataItem globalDataItem, string fieldName)
        {
            IDataItem dataItem = globalDataItem.GlobalDataSubItems.SelectMany(subItem => subItem.DataItems)
                .FirstOrDefault(item => item.DataSourceContainer.Name == fieldName);
            if (dataItem == null)
            {
                return false;
            }

            globalDataItem[0].DataItemNames[fieldName] = dataItem.Name;
            return true;
        }

        /// <summary>
        /// The filter text searches the tag names.
        /// </summary>
        private void InitializeFilter()
        {
            bandedGridView.FilteringActivatedColumns = new[] { nameof(IGlobalDataItem.Name) };
        }
    }
}
