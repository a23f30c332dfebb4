/*
 * Shows the project's controllers in an editable grid, bound to the Controllers list of the OPC
 * client service, and handles adding, deleting, renaming and opening the settings of each
 * controller. A new row starts in the designer toolbar's AddingNew handler, which creates and
 * selects a controller and stores it in _container; the binding source's AddingNew handler then
 * hands that object to the grid. A row delete is vetoed when it would remove the last controller;
 * otherwise the chosen project items are deleted after a confirmation. A rename updates controller
 * names held in global data items, structured tag sub-items and structured types, then saves the
 * project. A notice about serial port reservation is refreshed when the view is initialized and
 * after each project save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Features.DesignerItemBase;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Controls.Grid.ProtectableSelectView;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Resources;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public class ControllersControl : ControllerDesignerPageControl
    {
        private const string PropertySheetDescriptionTypeName = "WelderaElectronics_GenericDriver_Pre";

        private readonly ILazy<IDesignerViewControlService> _designerViewControlService;
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityServiceIde;
        private readonly ILazy<ISerialPortReservationService> _serialPortReservationService;
        private readonly ILazy<IProjectManager> _projectManager;
        private readonly ReserveSerialPortsNotificationControl _reserveSerialPortsNotificationControl;
        /// <summary>
        /// Controller created by OnDataSourceViewBindingSourceAddingNew, held only until
        /// OnBindingSourceAddingNew passes it to the binding source and sets it back to null.
        /// </summary>
        private IDataSourceContainer? _container;

        private System.ComponentModel.IContainer? components;
        private DesignerViewControl designerViewControl;
        private System.Windows.Forms.BindingSource opcClientServiceBindingSource;
        private PeldevioGridControl gridControlControllers;
        private PeldevioGridCellSelectionView gridViewControllers;
        private PeldevioGridColumn gridColumnAddress;
        private PeldevioGridColumn gridColumnDriver;
        private PeldevioGridColumn peldevioGridColumnIsUsedByAppLogic;
        private PeldevioGridColumn peldevioGridColumnIsPublic;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEditPropertyExists;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEditName;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEditIsPublic;

        /// <summary>
        /// Resolves all four services lazily from the service container and passes them to the main
        /// constructor.
        /// </summary>
        public ControllersControl()
            : this(ServiceContainerCF.GetServiceLazy<IDesignerViewControlService>(),
                   ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
                   ServiceContainerCF.GetServiceLazy<ISerialPortReservationService>(),
                   ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        public ControllersControl(
            ILazy<IDesignerViewControlService> designerViewControlService,
            ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
            ILazy<ISerialPortReservationService> serialPortReservationService,
            ILazy<IProjectManager> projectManager)
        {
            // Must run first, because the lines below subscribe to controls that
            // InitializeComponent creates; gridColumnAddress.ColumnEdit is the name text editor
            // assigned there.
            InitializeComponent();
            designerViewControl.SettingButtonClick += OnSettingButtonClick;
            designerViewControl.ExtraButton.ToolTip = Texts.TextsIde.ControllersControlController;
            designerViewControl.ExtraButton.Text = Texts.TextsIde.ControllersControlController;
            gridViewControllers.SelectionChanged += GridViewControllersControllersSelectionChanged;
            gridViewControllers.FocusedRowChanged += GridViewControllersFocusedRowChanged;
            gridColumnAddress.ColumnEdit.Validating += OnNameEditValidating;
            designerViewControl.ExtraButtonClick += OnExtraButtonClick;
            designerViewControl.AddingNew += OnDataSourceViewBindingSourceAddingNew;
            _designerViewControlService = designerViewControlService;
            _featureSecurityServiceIde = featureSecurityServiceIde;
            _serialPortReservationService = serialPortReservationService;
            _projectManager = projectManager;
            _reserveSerialPortsNotificationControl = new ReserveSerialPortsNotificationControl
            {
                Location = new System.Drawing.Point(171, 93),
                Size = new System.Drawing.Size(171, 43)
            };
            // The notification control is placed on the toolbar's home tab; its visibility is set
            // later by UpdateReserveSerialPortsNotification.
            designerViewControl.InjectToHomeTab(_reserveSerialPortsNotificationControl);
            // Reading Value here resolves the designer view service right away, not on first use.
            designerViewControlService.Value.SetButtonStates(designerViewControl);

            UpdateColumnsVisibility();
        }

        /// <summary>
        /// True when the number of selected grid rows equals the number of controllers; with 3
        /// controllers and 3 rows selected, a delete would remove them all.
        /// </summary>
        private bool AllControllersSelected => ((IOpcClientServiceCF)OpcClientService).Controllers.Count() == gridViewControllers.SelectedRowsCount;

        public override void InitializeView(IDesignerBase rootDesigner, System.ComponentModel.IComponent? rootComponent)
        {
            base.InitializeView(rootDesigner, rootComponent);

            // ProjectSaved is unsubscribed in Dispose; DeletingRow stays attached for the life of
            // the grid view.
            gridViewControllers.DeletingRow += OnDeletingRow;
            _projectManager.Value.ProjectSaved += OnProjectSaved;
            UpdateReserveSerialPortsNotification();
            // Binding happens here, after the base class has set up OpcClientService, not in the
            // constructor.
            BindOpcClientService();
        }

        protected override void AssociateDesignerViewControlsWithGridView(IDesignerBase designerBase)
        {
            designerViewControl.InitializeDataGridView(designerBase);
        }

        public override bool ShowSettings()
        {
            // Returns false without calling the designer when the current row is not a controller;
            // otherwise the result of Designer.ChangeController.
            return gridViewControllers.CurrentRow is IDataSourceContainer item && Designer.ChangeController(item);
        }

        private void BindOpcClientService()
        {
            // DataSource must be set before DataMember so that "Controllers" is resolved as a
            // property of the OPC client service object.
            opcClientServiceBindingSource.DataSource = OpcClientService;
            opcClientServiceBindingSource.AddingNew += OnBindingSourceAddingNew;
            opcClientServiceBindingSource.DataMember = "Controllers";
            // AllowNew lets the grid add rows; the object for the new row comes from
            // OnBindingSourceAddingNew.
            opcClientServiceBindingSource.AllowNew = true;
        }

        private void UpdateButtonStates()
        {
            designerViewControl.DeleteButton.Enabled = gridViewControllers.IsSelectionValid();
            DevExpress.XtraEditors.SimpleButton settingsButton = designerViewControl.SettingsButton;
            DevExpress.XtraEditors.SimpleButton extraButton = designerViewControl.ExtraButton;
            // Settings and extra buttons are enabled only when the focused row is enabled and no
            // more than one row is selected; with two rows selected both are disabled even if the
            // focused row is enabled.
            bool singleEnabledController = gridViewControllers.IsRowEnabled(gridViewControllers.FocusedRowHandle) && gridViewControllers.GetSelectedRows().Length <= 1;
            extraButton.Enabled = singleEnabledController;
            settingsButton.Enabled = singleEnabledController;
        }

        /// <summary>
        /// Uses the multi-row selection when it yields at least one project item and otherwise
        /// falls back to the focused row alone, so the result can be empty.
        /// </summary>
        private IList<IProjectItem> ControllersSelected()
        {
            IList<IProjectItem> selectedRows = GetControllersSelectedRows();
            if (selectedRows.Count > 0)
            {
                return selectedRows;
            }

            return GetControllersFocusedRow();
        }

        private IList<IProjectItem> GetControllersSelectedRows()
        {
            int[] selectedRows = gridViewControllers.GetSelectedRows();
            IList<IProjectItem> items = new List<IProjectItem>();
            foreach (int num in selectedRows)
            {
                // Rows that are not controllers, or that have no matching project item, are
                // skipped, so the list can be shorter than the selection.
                if (gridViewControllers.GetRow(num) is IDataSourceContainer dataSourceItem)
                {
                    IProjectItem? projectItem = ProjectItemFinder.GetProjectItem(dataSourceItem);
                    if (projectItem != null)
                    {
                        items.Add(projectItem);
                    }
                }
            }

            return items;
        }

        private IList<IProjectItem> GetControllersFocusedRow()
        {
            IList<IProjectItem> items = new List<IProjectItem>();
            int focusedRowHandle = gridViewControllers.FocusedRowHandle;
            // Clamps a focused handle past the last row to the last row; with RowCount 3 and a
            // focused handle of 5 the handle becomes 2.
            if (focusedRowHandle >= gridViewControllers.RowCount)
            {
                focusedRowHandle = gridViewControllers.RowCount - 1;
            }

            if (!gridViewControllers.IsValidRowHandle(focusedRowHandle))
            {
                return items;
            }

            if (!(gridViewControllers.GetRow(focusedRowHandle) is IDataSourceContainer dataSourceItem))
            {
                return items;
            }

            IProjectItem? projectItem = ProjectItemFinder.GetProjectItem(dataSourceItem);
            if (projectItem == null)
            {
                return items;
            }
            items.Add(projectItem);
            return items;
        }

        private void OnExtraButtonClick(object? sender, EventArgs e)
        {
            ShowSettings();
        }

        /// <summary>
        /// Does nothing unless the current row is a controller that is a local controller, an OPC
        /// UA client, or has its driver loaded, and the driver properties service is registered.
        /// </summary>
        private void OnSettingButtonClick(object? sender, EventArgs e)
        {
            if (!(gridViewControllers.CurrentRow is IDataSourceContainer item))
            {
                return;
            }

            if (item.DataSourceType != DataSourceType.LocalController && item.DataSourceType != DataSourceType.OpcUaClient && !item.IsDriverLoaded)
            {
                return;
            }

            IDriverPropertiesService? service = ServiceContainerCF.GetServiceSafe<IDriverPropertiesService>();
            if (service == null)
            {
                return;
            }

            // The grid data is refreshed before the properties dialog opens, and DoEvents
            // afterwards processes pending window messages.
            gridViewControllers.RefreshData();
            service.Show(item, 0);
            System.Windows.Forms.Application.DoEvents();
        }

        private void OnDataSourceViewBindingSourceAddingNew(object? sender, CancelEventArgs e)
        {
            // The add starts canceled and is allowed only once a controller has been created and
            // selected, so every early return leaves the grid without a new row.
            e.Cancel = true;
            _container = null;
            // The new designer item is added to the project before the user picks a controller, so
            // it has to be removed again when SelectController returns null.
            IDesignerProjectItem? designerProjectItem = this.ProjectManager.AddNewDesigner(typeof(DataSourceContainer), true, true);
            if (designerProjectItem == null)
            {
                return;
            }

            IDataSourceContainer? driverRootComponent = this.Designer.SelectController((IDataSourceContainer)((IProjectItem)designerProjectItem).ContainedObject);
            if (driverRootComponent == null)
            {
                ((IProjectItem)this.ProjectManager.Project).DeleteChildItem(designerProjectItem);
                return;
            }

            _container = driverRootComponent;
            e.Cancel = false;
            // New controllers start as not public only when the public column feature is active;
            // otherwise IsPublic is left as SelectController returned it.
            if (_featureSecurityServiceIde.Value.IsActivated<ControllersPublicColumnFeature>())
            {
                _container.IsPublic = false;
            }
        }

        private void UpdateReserveSerialPortsNotification()
        {
            _reserveSerialPortsNotificationControl.Visible = _serialPortReservationService.Value.RequiresAllSerialPortsReservation();
        }

        private void OnBindingSourceAddingNew(object? sender, AddingNewEventArgs e)
        {
            // Takes the controller prepared by OnDataSourceViewBindingSourceAddingNew and clears
            // the field so the same object cannot be handed out twice.
            e.NewObject = _container;
            _container = null;
        }

        private void OnProjectSaved(object? sender, EventArgs e)
        {
            UpdateReserveSerialPortsNotification();
        }

        /// <summary>
        /// Respects a cancel already set by an earlier handler and sets Cancel itself when the last
        /// controller would go, when the user declines, or when no project is open.
        /// </summary>
        private void OnDeletingRow(object? sender, CancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            // With a single controller, or with every controller selected, a warning is shown and
            // the row delete is canceled.
            if (((IOpcClientServiceCF)OpcClientService).Controllers.Count() == 1 || AllControllersSelected)
            {
                ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>().Show(
                    Texts.TextsIde.ThereMustBeAtLeastOneController,
                    Texts.TextsIde.DeleteController,
                    PeldevioMessageBoxButtons.OK,
                    PeldevioMessageBoxIcon.Exclamation,
                    PeldevioDialogResult.OK);
                e.Cancel = true;
                return;
            }

            IList<IProjectItem> projectItems = ControllersSelected();
            // The grid row removal goes ahead only if the matching project items were deleted;
            // otherwise Cancel keeps the row.
            if (DeleteProjectItems(projectItems))
            {
                return;
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Returns false without deleting when there is no project manager or project, or when the
        /// user answers No; every item is deleted only after confirmation.
        /// </summary>
        private bool DeleteProjectItems(IList<IProjectItem> projectItems)
        {
            if (this.ProjectManager == null || this.ProjectManager.Project == null)
            {
                return false;
            }

            string itemNames = GetItemNames(projectItems);
            if (!ConfirmDelete(itemNames))
            {
                return false;
            }

            foreach (IProjectItem projectItem in projectItems)
            {
                ((IProjectItem)this.ProjectManager.Project).DeleteChildItem(projectItem);
            }

            return true;
        }

        private bool ConfirmDelete(string itemNames)
        {
            // The header lists the items to delete, and the default button is the second one, so
            // pressing Enter alone does not confirm.
            return ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>().Show(
                Texts.TextsIde.DoYouWantToContinue,
                Texts.TextsIde.DeletingHeader + itemNames,
                PeldevioMessageBoxButtons.YesNo,
                PeldevioMessageBoxIcon.Warning,
                PeldevioMessageBoxDefaultButton.Button2,
                PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes;
        }

        /// <summary>
        /// Joins names with ", " and adds no separator after the last one; for items A, B and C the
        /// result is "A, B, C", and an empty list gives an empty string.
        /// </summary>
        private static string GetItemNames(IList<IProjectItem> projectItems)
        {
            string names = string.Empty;
            int index = 0;
            foreach (IProjectItem projectItem in projectItems)
            {
                if (index != projectItems.Count - 1)
                {
                    names = names + projectItem.Name + ", ";
                }
                else
                {
                    names += projectItem.Name;
                }
                index++;
            }

            return names;
        }

        private void UpdateColumnsVisibility()
        {
            // The chained assignment gives Visible and ShowInCustomizationForm the same feature
            // flag, so with the feature off the column is hidden and cannot be shown from the
            // customization form either.
            peldevioGridColumnIsPublic.Visible = peldevioGridColumnIsPublic.OptionsColumn.ShowInCustomizationForm = _featureSecurityServiceIde.Value.IsActivated<ControllersPublicColumnFeature>();
        }

        /// <summary>
        /// Replaces the old controller name in global data items, in every sub-item under
        /// structured tag instances, and in structured types, then saves the project so the new
        /// name is persisted.
        /// </summary>
        protected override void OnControllerRenamed(IDataSourceContainer controller, string oldName, string newName)
        {
            var logic = new DataItemLogic();
            foreach (var dataItem in ((IOpcClientServiceCF)OpcClientService).GlobalController.DataItemBases.Cast<GlobalDataItem>())
            {
                logic.ControllerRenamed(dataItem, oldName, newName);
            }
            foreach (var itemTag in ((IOpcClientServiceCF)OpcClientService).GlobalController.GlobalStructuredTags.OfType<IStructuredTagInstance>())
            {
                var items = GetGlobalDataSubItemsList(itemTag.InstanceMapping);
                foreach (var item in items)
                {
                    logic.RefreshControllerNameInSubItem(oldName, newName, item);
                }
            }

            // ToArray collects the matching types before any ControllerName is changed, so the
            // Where filter is not evaluated again while names are being rewritten.
            ServiceContainerCF.GetService<IStructuredTypeService>()
                .GetAllTypes()
                .Where(t => t.ControllerName == oldName)
                .ToArray()
                .Each(t => t.ControllerName = newName);
            _projectManager.Value.SaveProject(null);
        }

        /// <summary>
        /// Walks the mapping tree depth first, adding the sub-items of this level's data item
        /// mappings and then those of each nested structured tag mapping.
        /// </summary>
        private IEnumerable<IGlobalDataSubItem> GetGlobalDataSubItemsList(IStructuredTagInstanceMapping structuredTagInstanceMapping)
        {
            var retval = new List<IGlobalDataSubItem>();
            retval.AddRange(structuredTagInstanceMapping.GlobalDataItemMappings.SelectMany(ga => ga.GlobalDataSubItems));

            foreach (var item in structuredTagInstanceMapping.StructuredTagMappings)
            {
                retval.AddRange(GetGlobalDataSubItemsList(item));
            }

            return retval;
        }

        /// <summary>
        /// Unsubscribing ProjectSaved matters because the project manager's event would otherwise
        /// keep a reference to this disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                designerViewControl.HelpRequested -= OnHelpRequested;
                HelpRequested -= OnHelpRequested;

                _projectManager.Value.ProjectSaved -= OnProjectSaved;
            }

            base.Dispose(disposing);
        }

        private void OnHelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            ShowContextualHelp("f1Keyworddot.dMainControllersdot.htm");
        }

        private void GridViewControllersControllersSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateButtonStates();
        }

        private void GridViewControllersFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            UpdateButtonStates();
        }

        /// <summary>
        /// Runs only when the current row is a controller and the text differs from its name; a
        /// name that already exists or fails validation returns without a prompt, and otherwise the
        /// user confirms the rename.
        /// </summary>
        private void OnNameEditValidating(object? sender, CancelEventArgs e)
        {
            if (!(sender is DevExpress.XtraEditors.TextEdit textEdit))
            {
                return;
            }
            if (!(gridViewControllers.CurrentRow is IDataSourceContainer currentDataSourceContainer))
            {
                return;
            }
            if (textEdit.Text == currentDataSourceContainer.Name)
            {
                return;
            }

            try
            {
                if (NameExists(textEdit.Text))
                {
                    return;
                }

                DesignerProjectItem.CheckIfNameIsSameAsProjectName(textEdit.Text);
                ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.INameCreationService>().ValidateName(textEdit.Text);
            }
            catch (Exception)
            {
                return;
            }

            if (ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceIde>().Show(
                string.Format(Texts.TextsIde.SaveProjectWhenRenamingMsg, currentDataSourceContainer.Name, textEdit.Text),
                Texts.TextsIde.Rename,
                PeldevioMessageBoxButtons.YesNo,
                PeldevioMessageBoxIcon.Warning,
                PeldevioMessageBoxDefaultButton.Button1,
                PeldevioDialogResult.Yes) != PeldevioDialogResult.Yes)
            {
                // Declining the prompt restores the controller's current name in the editor.
                textEdit.Text = currentDataSourceContainer.Name;
            }
        }

        /// <summary>
        /// Looks up the controller's reference path; name "PLC1" is checked as "\Drivers\PLC1\".
        /// </summary>
        private static bool NameExists(string name)
        {
            return ServiceContainerCF.GetService<IGlobalReferenceService>()
                .Exists(string.Format(@"\Drivers\{0}\", name));
        }

        /// <summary>
        /// Builds the toolbar and the grid; the four columns bind by FieldName to the controller
        /// properties Name, Driver, IsUsedByAppLogic and IsPublic, and the grid reads its rows from
        /// opcClientServiceBindingSource.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            designerViewControl = new DesignerViewControl("Controllers", control =>
            {
                control.ShowSettingsButton = true;
                control.ShowExtraButton = true;
            });
            gridControlControllers = new PeldevioGridControl(components);
            opcClientServiceBindingSource = new System.Windows.Forms.BindingSource(components);
            gridViewControllers = new PeldevioGridCellSelectionView();
            gridColumnAddress = new PeldevioGridColumn();
            gridColumnDriver = new PeldevioGridColumn();
            peldevioGridColumnIsUsedByAppLogic = new PeldevioGridColumn();
            peldevioGridColumnIsPublic = new PeldevioGridColumn();
            repositoryItemTextEditName = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            repositoryItemCheckEditPropertyExists = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            repositoryItemCheckEditIsPublic = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            ((System.ComponentModel.ISupportInitialize)gridControlControllers).BeginInit();
            ((System.ComponentModel.ISupportInitialize)opcClientServiceBindingSource).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridViewControllers).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEditName).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemCheckEditPropertyExists).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemCheckEditIsPublic).BeginInit();
            SuspendLayout();
            // 
            // designerViewControl
            // 
            designerViewControl.AutoSize = true;
            designerViewControl.DesignerBase = null;
            designerViewControl.DesignerViewSerializationManager = null;
            designerViewControl.Dock = System.Windows.Forms.DockStyle.Top;
            designerViewControl.GridControl = gridControlControllers;
            designerViewControl.Location = new System.Drawing.Point(0, 0);
            designerViewControl.Name = "designerViewControl";
            designerViewControl.ShowExtraButton = false;
            designerViewControl.ShowImportExportButtons = false;
            designerViewControl.ShowSettingsButton = false;
            designerViewControl.Size = new System.Drawing.Size(900, 140);
            designerViewControl.TabIndex = 0;
            designerViewControl.HelpRequested += OnHelpRequested;
            // 
            // gridControlControllers
            // 
            gridControlControllers.AllowAddNewRow = true;
            gridControlControllers.AllowDeleteRow = true;
            gridControlControllers.AllowEditRow = true;
            gridControlControllers.AllowNewRowOnGoingDownOnLast = false;
            gridControlControllers.AutoCommitAllRows = false;
            gridControlControllers.DataSource = opcClientServiceBindingSource;
            gridControlControllers.DesignerLoaderHost = null;
            gridControlControllers.Dock = System.Windows.Forms.DockStyle.Fill;
            gridControlControllers.EmbeddedNavigator.Name = "";
            gridControlControllers.Location = new System.Drawing.Point(0, 140);
            gridControlControllers.MainView = gridViewControllers;
            gridControlControllers.Name = "gridControlControllers";
            gridControlControllers.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[]
            {
                repositoryItemTextEditName,
                repositoryItemCheckEditPropertyExists,
                repositoryItemCheckEditIsPublic
            });
            gridControlControllers.Size = new System.Drawing.Size(900, 460);
            gridControlControllers.TabIndex = 1;
            gridControlControllers.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[]
            {
                gridViewControllers
            });
            // 
            // gridViewControllers
            // 
            gridViewControllers.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(93, 240, 240, 240);
            gridViewControllers.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            gridViewControllers.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            gridViewControllers.Appearance.EvenRow.Options.UseBackColor = true;
            gridViewControllers.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(0, 120, 215);
            gridViewControllers.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            gridViewControllers.Appearance.FocusedCell.Options.UseBackColor = true;
            gridViewControllers.Appearance.FocusedCell.Options.UseForeColor = true;
            gridViewControllers.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(0, 102, 204);
            gridViewControllers.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            gridViewControllers.Appearance.FocusedRow.Options.UseBackColor = true;
            gridViewControllers.Appearance.FocusedRow.Options.UseForeColor = true;
            gridViewControllers.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(0, 102, 204);
            gridViewControllers.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            gridViewControllers.Appearance.SelectedRow.Options.UseBackColor = true;
            gridViewControllers.Appearance.SelectedRow.Options.UseForeColor = true;
            gridViewControllers.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[]
            {
                gridColumnAddress,
                gridColumnDriver,
                peldevioGridColumnIsUsedByAppLogic,
                peldevioGridColumnIsPublic
            });
            gridViewControllers.FireSelectionDoneOnDoubleClick = false;
            gridViewControllers.GridControl = gridControlControllers;
            gridViewControllers.HorzScrollStep = 2;
            gridViewControllers.Name = "gridViewControllers";
            gridViewControllers.NewRowOnMoveNextLastRow = false;
            gridViewControllers.OptionsDetail.EnableMasterViewMode = false;
            // 
            // gridColumnAddress
            // 
            gridColumnAddress.Caption = "Name";
            gridColumnAddress.CustomDataType = null;
            gridColumnAddress.FieldName = "Name";
            gridColumnAddress.Name = "gridColumnAddress";
            gridColumnAddress.Visible = true;
            gridColumnAddress.ColumnEdit = repositoryItemTextEditName;
            // 
            // gridColumnDriver
            // 
            gridColumnDriver.Caption = "Driver";
            gridColumnDriver.CustomDataType = null;
            gridColumnDriver.FieldName = "Driver";
            gridColumnDriver.Name = "gridColumnDriver";
            gridColumnDriver.Visible = true;
            // 
            // peldevioGridColumnIsUsedByAppLogic
            // 
            peldevioGridColumnIsUsedByAppLogic.Caption = "Used by app logic";
            peldevioGridColumnIsUsedByAppLogic.ColumnEdit = repositoryItemCheckEditPropertyExists;
            peldevioGridColumnIsUsedByAppLogic.CustomDataType = null;
            peldevioGridColumnIsUsedByAppLogic.FieldName = "IsUsedByAppLogic";
            peldevioGridColumnIsUsedByAppLogic.Name = "peldevioGridColumnIsUsedByAppLogic";
            peldevioGridColumnIsUsedByAppLogic.Visible = true;
            // 
            // repositoryItemCheckEditPropertyExists
            // 
            repositoryItemCheckEditPropertyExists.AutoHeight = false;
            repositoryItemCheckEditPropertyExists.Name = "repositoryItemCheckEditPropertyExists";
            // 
            // repositoryItemTextEditName
            // 
            repositoryItemTextEditName.Name = "repositoryItemTextEditName";
            // 
            // peldevioGridColumnIsPublic
            // 
            peldevioGridColumnIsPublic.Caption = "Public";
            peldevioGridColumnIsPublic.ColumnEdit = repositoryItemCheckEditIsPublic;
            peldevioGridColumnIsPublic.CustomDataType = null;
            peldevioGridColumnIsPublic.FieldName = "IsPublic";
            peldevioGridColumnIsPublic.Name = "peldevioGridColumnIsPublic";
            peldevioGridColumnIsPublic.Visible = true;
            // 
            // repositoryItemCheckEditIsPublic
            // 
            repositoryItemCheckEditIsPublic.AutoHeight = false;
            repositoryItemCheckEditIsPublic.Name = "repositoryItemCheckEditIsPublic";
            // 
            // ControllersControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(gridControlControllers);
            Controls.Add(designerViewControl);
            Name = "ControllersControl";
            Size = new System.Drawing.Size(900, 600);
            HelpRequested += OnHelpRequested;
            ((System.ComponentModel.ISupportInitialize)gridControlControllers).EndInit();
            ((System.ComponentModel.ISupportInitialize)opcClientServiceBindingSource).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridViewControllers).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemCheckEditPropertyExists).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemCheckEditIsPublic).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
