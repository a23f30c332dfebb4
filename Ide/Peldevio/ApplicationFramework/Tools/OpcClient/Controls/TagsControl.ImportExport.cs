/*
 * Builds the import/export drop-down on the tags page and handles its menu and context actions.
 * SetExportButtons empties the import popup menu, then adds entries for the complete tag list and
 * an import/export pair for each controller that the protectable-item service reports visible.
 * When a per-controller entry is clicked, GetControllerFromButton reads a ButtonTag controller
 * name from it and looks up the controller by that name. During an import, the service's
 * BeginDataUpdate and EndDataUpdate events are forwarded to the banded grid view, and the grid
 * binding is refreshed afterwards. The remaining handlers act on the focused grid row or remove
 * unused tags once the project is saved.
 */
using System;
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.CreateSeries;
using Peldevio.ApplicationFramework.Tools.CrossReference.Shell;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TagsControl : MultiControllersDesignerPageControl
    {
        private void RequestSelectionDataSourceImport(IDataSourceContainer item)
        {
            // The label formats the controller's Name into a text resource. Because the item is
            // stored in m_barButtonItem1, after SetExportButtons loops this field refers to the
            // last visible controller's import entry.
            m_barButtonItem1 = CreateButtonItem(item, designerViewControl.ImportButtonBarManager, "importTagsToSystem", string.Format(TextsIde.TagsControlImportTagsTo, item.Name));

            designerViewControl.ImportButtonPopupMenu.AddItem(m_barButtonItem1);
            m_barButtonItem1.ItemClick += ImportTagsItemClick;
        }
        
        private void RequestSelectionDataSourceExport(IDataSourceContainer item)
        {
            // This export entry is created on the import button's bar manager and added to the
            // same import popup menu as the import entries.
            m_barButtonItem2 = CreateButtonItem(item, designerViewControl.ImportButtonBarManager, "importTemplateAndTags", string.Format(TextsIde.TagsControlExportTagsFrom, item.Name));

            designerViewControl.ImportButtonPopupMenu.AddItem(m_barButtonItem2);
            m_barButtonItem2.ItemClick += ExportTemplatesItemClick;
        }

        private void SetExportButtons()
        {
            designerViewControl.AddButton.DropDownArrowStyle = DropDownArrowStyle.Hide;

            designerViewControl.ImportButton.DropDownArrowStyle = DropDownArrowStyle.Hide;
            // Clearing the links first keeps repeated calls from stacking entries, so the menu is
            // rebuilt from the current controller list each time.
            designerViewControl.ImportButtonPopupMenu.ItemLinks.Clear();

            var opcClientService = ServiceContainerCF.GetService<IOpcClientServiceIde>();

            // The call order fixes the menu order: complete-list import, complete-list export,
            // then an import/export pair for each visible controller.
            CreateCompleteTaglistImportButton();
            CreateCompleteTaglistExportButton();

            foreach (IDataSourceContainer item in opcClientService.Controllers)
            {
                // Controllers that the protectable-item service reports as not visible get no menu
                // entries.
                if (_protectableItemService.Value.IsVisible(item))
                {
                    RequestSelectionDataSourceImport(item);
                    RequestSelectionDataSourceExport(item);
                }
            }
        }

        private void CreateCompleteTaglistExportButton()
        {
            // A null container is passed because this entry works on the global controller, which
            // is looked up when the entry is clicked.
            m_barButtonItem3 = CreateButtonItem(null, designerViewControl.ImportButtonBarManager, "exportCompleteOpcTaglist", TextsIde.TagsControlExportCompleteTaglist);
            designerViewControl.ImportButtonPopupMenu.AddItem(m_barButtonItem3);
            m_barButtonItem3.ItemClick += ExportCompleteOpcTagListClick;
        }

        private void CreateCompleteTaglistImportButton()
        {
            m_barButtonItem4 = CreateButtonItem(null, designerViewControl.ImportButtonBarManager, "importCompleteOpcTaglist", TextsIde.TagsControlImportCompleteTaglist);
            designerViewControl.ImportButtonPopupMenu.AddItem(m_barButtonItem4);
            m_barButtonItem4.ItemClick += ImportCompleteOpcTagListClick;
        }

        private void ImportCompleteOpcTagListClick(object sender, EventArgs e)
        {
            // The global controller is read at click time, and when none is set the click does
            // nothing.
            var dialog = OpcClientService.GlobalController;

            if (dialog == null)
                return;

            // Both handlers are attached only for the duration of the import, so the grid pauses
            // and resumes together with the service's update notifications.
            OpcClientService.BeginDataUpdate += OpcClientService_BeginDataUpdate;
            OpcClientService.EndDataUpdate += OpcClientService_EndDataUpdate;
            OpcClientService.ImportTags(dialog);
            OpcClientService.EndDataUpdate -= OpcClientService_EndDataUpdate;
            RefreshDevExpressGridBindingSource();
            // EndDataUpdate is detached before RefreshDevExpressGridBindingSource runs and BeginDataUpdate only after, so events
            // raised by it can pause the grid but cannot resume it.
            OpcClientService.BeginDataUpdate -= OpcClientService_BeginDataUpdate;
        }

        private void OpcClientService_EndDataUpdate(object sender, EventArgs e)
        {
            // The view stays locked while its BeginDataUpdate calls outnumber its EndDataUpdate
            // calls, so each Begin forwarded here needs a matching End for the view to redraw.
            bandedGridView.EndDataUpdate();
        }

        private void OpcClientService_BeginDataUpdate(object sender, EventArgs e)
        {
            bandedGridView.BeginDataUpdate();
        }

        private void ExportCompleteOpcTagListClick(object sender, EventArgs e)
        {
            var dialog = OpcClientService.GlobalController;

            if (dialog == null)
                return;

            // false is passed as the second argument here and in ExportTagsToOpc, so both export
            // paths call ExportTags the same way.
            OpcClientService.ExportTags(dialog, false);
        }

        private void ImportTagsItemClick(object sender, ItemClickEventArgs e)
        {
            var opcClientService = ServiceContainerCF.GetService<IOpcClientServiceIde>();

            if (opcClientService == null)
                return;

            opcClientService.BeginDataUpdate += OpcClientService_BeginDataUpdate;
            opcClientService.EndDataUpdate += OpcClientService_EndDataUpdate;
            // The controller comes from the clicked item's ButtonTag name. If no controller has
            // that name, null is passed to ImportTags.
            opcClientService.ImportTags(GetControllerFromButton(e.Item as BarButtonItem));
            opcClientService.EndDataUpdate -= OpcClientService_EndDataUpdate;
            RefreshDevExpressGridBindingSource();
            opcClientService.BeginDataUpdate -= OpcClientService_BeginDataUpdate;
        }

        private void GotoCrossRefItemMenu_Click(object sender, EventArgs e)
        {
            ICrossReferenceVisualizerControl crossRef = ServiceContainerCF.GetService<ICrossReferenceVisualizerControl>();
            // The cast is to the concrete GlobalDataItem, so a focused row of any other type, or
            // no focused row, ends the click without showing anything.
            IGlobalDataItem dataItem = currentDataItem as GlobalDataItem;

            if (dataItem == null)
                return;

            crossRef.ShowCrossReference(dataItem);
        }

        private void CreateSeriesMenu_Click(object sender, EventArgs e)
        {
            // This local shadows the currentDataItem property. The as-cast leaves it null when the
            // focused row is not an IGlobalDataItem, and that null is still handed to the service.
            IGlobalDataItem currentDataItem = this.currentDataItem as IGlobalDataItem;
            
            var createSeriesService = ServiceContainerCF.GetServiceSafe<ICreateSeriesService>();
            createSeriesService.CurrentDataItem = currentDataItem;
            CreateSeriesOfTagsDialog dlg = new CreateSeriesOfTagsDialog(createSeriesService);
            // Show opens the dialog modelessly, so this handler returns while the dialog is still
            // open.
            dlg.Show();
        }

        private void RemoveUnusedTagsItemMenu_Click(object sender, System.EventArgs e)
        {
            RemoveUnusedTags();
        }

        private void RemoveButton_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            RemoveTags();
        }

        /// <summary>
        /// Returns false when no project is open or the user picks Cancel. Returns true when the
        /// project is already clean or was just saved. Any answer other than Cancel leads to the
        /// save.
        /// </summary>
        private static bool SaveProjectIfRequiest()
        {
            IProjectManager projectManager = ServiceContainerCF.GetService<IProjectManager>();

            if (projectManager.Project == null)
                return false;

            if (projectManager.Project.IsDirty == false)
                return true;

            if (ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(TextsIde.CrossReferenceOutOfSyncForRemoveUnusedTags, TextsIde.SaveProject,
                PeldevioMessageBoxButtons.OKCancel, PeldevioMessageBoxIcon.Question, PeldevioDialogResult.OK) == PeldevioDialogResult.Cancel)
                return false;

            projectManager.SaveProject(null);
            return true;
        }

        private void RemoveUnusedTags()
        {
            // Unused tags are removed only after SaveProjectIfRequiest returns true. On false,
            // nothing else happens.
            if (SaveProjectIfRequiest() == false)
                return;

            var opcClientService = ServiceContainerCF.GetService<IOpcClientServiceIde>();

            if (opcClientService == null)
                return;

            opcClientService.RemoveUnusedTags(true, false);
        }

        private object currentDataItem
        {
            get
            {
                if (GridView == null)
                    return null;
                
                // Returns the row object behind the focused row handle, so callers cast it to the
                // type they expect.
                return GridView.GetRow(GridView.FocusedRowHandle);
            }
        }

        private void ExportTagsToOpc(IDataSourceContainer dataSourceContainer)
        {
            var opcClientService = ServiceContainerCF.GetService<IOpcClientServiceIde>();

            // A missing service or an unresolved controller ends the export silently. One example
            // is a button whose name matches no controller.
            if (opcClientService == null || dataSourceContainer == null)
                return;
            
            opcClientService.ExportTags(dataSourceContainer, false);
        }

        private IDataSourceContainer GetControllerFromButton(BarButtonItem button)
        {
            if (button == null)
                return null;

            // The name read from the button's ButtonTag is matched against controller names in
            // GetControllerFromString.
            var cfgFilename = (button.Tag as ButtonTag).ControllerName;

            return GetControllerFromString(cfgFilename);
        }
        
        private IDataSourceContainer GetControllerFromString(string cfgFilename)
        {
            // FirstOrDefault returns the first controller whose Name equals the string exactly
            // (string == is ordinal and case-sensitive), or null when none matches.
            return OpcClientService.Controllers.FirstOrDefault(c => c.Name == cfgFilename);
        }

        private void ExportTemplatesItemClick(object sender, ItemClickEventArgs e)
        {
            ExportTagsToOpc(GetControllerFromButton(e.Item as BarButtonItem));
        }

        private bool IsOpcClientDataSource(IDataSourceContainer ds)
        {
            // Only these two data source types count as OPC client sources, and every other type
            // returns false.
            if (ds.DataSourceType == DataSourceType.OpcClient || ds.DataSourceType == DataSourceType.NI_OPCLabVIEWDataSource)
                return true;

            return false;
        }
    }
}
