using System;
using System.ComponentModel;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;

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
        /// Every controller gets its structured tag and synchronize buttons as when its structure changes.
        /// </summary>
        private void InitializeStructuredTagButtons()
        {
            foreach (IDataSourceContainer controller in OpcClientService.Controllers)
            {
                AddStructuredTagSoicButton(controller);
                DataConfigurationService_OpcClientDataSourceStructureChanged(controller);
            }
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
    }
}
