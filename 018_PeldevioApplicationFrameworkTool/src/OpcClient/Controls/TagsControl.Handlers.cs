using System;
using System.ComponentModel;
using DevExpress.XtraBars;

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
    }
}
