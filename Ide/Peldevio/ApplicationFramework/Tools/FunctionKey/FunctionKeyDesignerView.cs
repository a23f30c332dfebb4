/*
 * Edits function key assignments in a grid and switches it between the manager's global key list
 * and the local key list of one screen, which the user picks in a WPF combo box hosted in the
 * toolbar. UpdateView binds the global list, clears the selected screen and disables Add and the
 * combo box. UpdateDesigner ensures a screen is chosen, finds that screen's local context by name
 * and rebinds the grid to its keys. Lists always reach the grid through the ActiveFunctionKeys
 * setter and then DesignerBindingSource, so the action handlers follow the bound list. The
 * selectFirstRowOnFocus flag links rebinding and row additions to the grid's focus handler. The
 * grid layout is saved once, on disposal, under LayoutKey.
 */
namespace Peldevio.ApplicationFramework.Tools.FunctionKey
{
    using Peldevio.ApplicationFramework.Controls.Designer;
    using Peldevio.ApplicationFramework.Controls.Grid;
    using Peldevio.ApplicationFramework.Controls.Grid.Editors;
    using Peldevio.ApplicationFramework.Controls.FunctionKey;
    using Peldevio.ApplicationFramework.Controls.ScreenBrowseControl;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Repository;
    using DevExpress.XtraGrid.Views.BandedGrid;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;

    [Core.Controls.Api.Attributes.HelpID("functions.html#function-keys-function")]
    public class FunctionKeyDesignerView : CaptionDesignerViewBase
    {
        /// <summary>
        /// Supplies both key sets: LocalFunctionKeys, searched by screen name, and
        /// GlobalFunctionKeys, which UpdateView binds.
        /// </summary>
        private FunctionKeyManager functionKeyContextManager;

        /// <summary>
        /// Backing field of ActiveFunctionKeys, holding the list the grid is currently bound to.
        /// </summary>
        private IBindingList designerList;

        /// <summary>
        /// Backing field of the lazy ScreenBrowserComboBox property. It stays null until that
        /// property is first read.
        /// </summary>
        private ScreenBrowserComboBox comboBoxScreenBrowser;

        /// <summary>
        /// Screen whose local keys are shown. UpdateView resets it to null, and SelectedScreenName
        /// turns null into an empty name.
        /// </summary>
        private ScreenInfo selectedScreenInfo;

        /// <summary>
        /// Set by UpdateDesigner, UpdateView and added rows, and cleared only after the focus
        /// handler has selected row 0.
        /// </summary>
        private bool selectFirstRowOnFocus = false;

        /// <summary>
        /// Guard for SaveLayoutDesignerView. It starts false and is set once, before the first
        /// save.
        /// </summary>
        private bool isLayoutUpdate;

        // Necessary declarations for designer
        private System.ComponentModel.IContainer components;
        private DesignerViewControl designerViewControl;
        private PanelControl panelControl1;
        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// Its Click runs UpdateDesigner, which binds the selected screen's local keys.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonGlobal;
        /// <summary>
        /// Its Click runs UpdateView, which binds the global keys. UpdateView also checks this
        /// button in code.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonLocal;
        /// <summary>
        /// Shows whatever DesignerBindingSource holds. InitializeComponent lets it add and edit
        /// rows but not delete them.
        /// </summary>
        private PeldevioGridControl gridControlDesigner;
        private RepositoryItemTextEdit repositoryItemTextEditNumberInput;
        private RepositoryItemTextEdit repositoryItemTextEditInput;
        /// <summary>
        /// WinForms host for the WPF screen combo box. UpdateDesigner enables it and UpdateView
        /// disables it.
        /// </summary>
        private ElementHost comboBoxScreens;
        /// <summary>
        /// Its layout is saved under LayoutKey when the view is disposed.
        /// </summary>
        private global::Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView gridViewDesigner;
        private PeldevioGridColumn gridColumnNumber;
        private PeldevioGridColumn gridColumnKey;
        private RepositoryItemActionButtonEdit repositoryItemButtonEditSelectKey;
        private PeldevioGridColumn gridColumnFunction;
        /// <summary>
        /// Enabled by UpdateDesigner and disabled by UpdateView.
        /// </summary>
        private System.Windows.Forms.Button Clear;
        /// <summary>
        /// Enabled only while UpdateDesigner's state holds. UpdateView disables it, so Add cannot
        /// run against the global list from the UI.
        /// </summary>
        private System.Windows.Forms.Button Add;


        /// <summary>
        /// Only builds the controls. No list is bound until UpdateView or UpdateDesigner runs.
        /// </summary>
        public FunctionKeyDesignerView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Empty rather than null when no screen is selected, so name comparisons never see null.
        /// </summary>
        public string SelectedScreenName => this.selectedScreenInfo?.Name ?? string.Empty;

        /// <summary>
        /// Null when no screen is selected.
        /// </summary>
        public global::Peldevio.ApplicationFramework.Controls.Screen.Alias.IScreenRootComponent SelectedScreenRootComponent => this.selectedScreenInfo?.ScreenRootComponent;

        /// <summary>
        /// Re-reads the bound list on each activation, so the grid shows the list's current
        /// contents.
        /// </summary>
        protected override void Activate()
        {
            base.Activate();
            this.gridControlDesigner.RefreshDataSource();
        }

        /// <summary>
        /// Any other change type, or a deletion that leaves a matching local context, keeps the
        /// current view.
        /// </summary>
        private void GlobalFunctionKeysOnChange(object sender, ListChangedEventArgs args)
        {
            // Reload only on a deletion after which no local context matches the selected screen
            // name. The view then falls back to the global keys.
            if (args.ListChangedType == ListChangedType.ItemDeleted && functionKeyContextManager.LocalFunctionKeys.All(a => a.ScreenName != SelectedScreenName))
            {
                this.UpdateView();
            }
        }

        private void RemoveFunctionKeyButtonOnClick(object sender, EventArgs e)
        {
            // Removes every selected row from the list currently bound through
            // DesignerBindingSource, whether global or local.
            this.gridControlDesigner.GridView.DeleteSelectedRows();
        }

        /// <summary>
        /// Expects a local context to exist for the selected screen, as after UpdateDesigner has
        /// bound one.
        /// </summary>
        private void AddSelectedKeysFromScreens(object sender, EventArgs e)
        {
            // This is the live list of the selected screen's context, so the chosen keys are
            // appended directly to it.
            var adding = this.GetFunctionKeyContextOfSelectedScreen().FunctionKeys;

            System.Nullable<System.Boolean> result = null;
            // The view model receives the manager and the target list. SelectedKeys is read from
            // it only after the dialog closes.
            FunctionKeySelectorViewModel addingViewModel = FunctionKeySelectorViewModel.Create(this.functionKeyContextManager, adding);
            FunctionKeySelectorDialog dialog = new FunctionKeySelectorDialog(addingViewModel);
            result = dialog.ShowDialog();

            // ShowDialog returns a nullable bool. Only an explicit true adds keys; cancel or close
            // (false or null) leaves the list unchanged.
            if (result == true)
            {
                adding.AddRange(addingViewModel.SelectedKeys);
            }
        }

        /// <summary>
        /// The key depends on the control Name. With the Name set in InitializeComponent it is
        /// "FunctionKeyDesignerView_NetworkAdapterCopyDesigner". Renaming the control orphans saved
        /// layouts.
        /// </summary>
        private string LayoutKey => $"{nameof(FunctionKeyDesignerView)}_{this.Name}";

        
        private void GridDesignerControlOnGotFocus(object sender, EventArgs e)
        {
            // The first row is selected once per pending request. With an empty grid the flag
            // stays set, so the next focus tries again.
            if (this.selectFirstRowOnFocus && this.gridViewDesigner.RowCount > 0)
            {
                // Focus goes to the Key cell because the Function column cannot take focus.
                this.gridViewDesigner.SelectAndFocusRow(0);
                this.gridViewDesigner.SelectCell(0, this.gridColumnKey);
                this.selectFirstRowOnFocus = false;
            }
        }

        private void DesignerBindingSourceOnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                // A newly added row asks for the first row to be selected on the next focus.
                this.selectFirstRowOnFocus = true;
            }
        }

        private void ComboBoxScreensOnSelectionChangedByUser(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The screen is stored before UpdateDesigner runs, because UpdateDesigner reads it
            // back through SelectedScreenName.
            this.selectedScreenInfo = this.ScreenBrowserComboBox.SelectedScreenInfo;

            this.UpdateDesigner();
        }
        
        /// <summary>
        /// Forwards to the menu of the embedded designerViewControl.
        /// </summary>
        public override System.Windows.Forms.ContextMenuStrip ContextMenuStrip => this.designerViewControl.ContextMenuStrip;

        private ScreenBrowserComboBox ScreenBrowserComboBox
        {
            get
            {
                // Created lazily on first access, so the selection handler is subscribed only
                // once.
                if (this.comboBoxScreenBrowser == null)
                {
                    this.comboBoxScreenBrowser = new ScreenBrowserComboBox(isImageVisible: true);
                    this.comboBoxScreenBrowser.LoadNoneScreen = false;
                    this.comboBoxScreenBrowser.UnselectedText = TextsIde.SelectScreen;
                    this.comboBoxScreenBrowser.SelectionChangedByUser += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxScreensOnSelectionChangedByUser);
                }

                return this.comboBoxScreenBrowser;
            }
        }

        private IBindingList ActiveFunctionKeys
        {
            get => this.designerList;
            set
            {
                // Handlers must come off the old list before the field changes and go onto the new
                // one after it. This keeps changes in the previous list from still driving actions
                // here. Always assign through this setter, never the field.
                this.ConnectPropertyChangeForActions(false);
                this.designerList = value;
                this.ConnectPropertyChangeForActions(true);
            }
        }

        private void UpdateDesigner()
        {
            // Undoes the disabling done by UpdateView.
            this.comboBoxScreens.Enabled = true;
            this.ScreenBrowserComboBox.AllowDrop = true;
            
            // With no screen chosen, the first dropdown entry is taken and becomes the selected
            // screen.
            if (this.selectedScreenInfo == null)
            {
                // Set the dropdown value
                this.ScreenBrowserComboBox.SelectedIndex = 0;
                this.selectedScreenInfo = this.ScreenBrowserComboBox.SelectedScreenInfo;
            }

            // Writes the name back so the dropdown shows the stored screen, including one just
            // chosen by index 0.
            this.ScreenBrowserComboBox.SelectedScreenName = this.SelectedScreenName;

            // The grid is rebound only when the project item finder service exists and a context
            // matches the screen. Otherwise the previously bound list stays shown.
            if (this.DesignerHost.GetService(typeof(IProjectItemFinder)) is IProjectItemFinder)
            {
                FunctionKeyContext localFunctionKeyContext = this.GetFunctionKeyContextOfSelectedScreen();
                if (localFunctionKeyContext != null)
                {
                    this.ActiveFunctionKeys = localFunctionKeyContext.FunctionKeys;
                    // Clearing the data source first makes the binding source rebind even when the
                    // same list instance is set again.
                    this.DesignerBindingSource.DataSource = null;
                    this.DesignerBindingSource.DataSource = this.ActiveFunctionKeys;
                }
            }

            // The flag is set before Focus so that a following focus event can select row 0 of the
            // new list.
            this.selectFirstRowOnFocus = true;
            this.Clear.Enabled = true;
            this.gridViewDesigner.Focus();
            this.Add.Enabled = true;
        }

        private FunctionKeyContext GetFunctionKeyContextOfSelectedScreen()
        {
            // Returns the first context whose ScreenName matches, or null. With nothing selected
            // the name compared is the empty string.
            return this.functionKeyContextManager.LocalFunctionKeys.FirstOrDefault(a => a.ScreenName == this.SelectedScreenName);
        }

        private void UpdateViewOnClick(object sender, EventArgs e)
        {
            this.UpdateView();
        }

        private void UpdateDesignerOnClick(object sender, EventArgs e)
        {
            this.UpdateDesigner();
        }

        private void UpdateView()
        {
            // After this, selectedScreenInfo is cleared, so GetFunctionKeyContextOfSelectedScreen
            // compares against an empty name.
            this.ActiveFunctionKeys = this.functionKeyContextManager.GlobalFunctionKeys;

            // Reset the selected screen.
            this.selectedScreenInfo = null;

            // The source is cleared before the buttons and combo box change state and reassigned
            // last, so the grid rebinds to the global list after the controls are set.
            this.DesignerBindingSource.DataSource = null;
            this.gridViewDesigner.Focus();

            this.selectFirstRowOnFocus = true;
            this.Add.Enabled = false;
            this.comboBoxScreens.Enabled = false;
            // Checked in code as well, because this method can also run from
            // GlobalFunctionKeysOnChange and not only from this button's click.
            this.radioButtonLocal.Checked = true;
            this.Clear.Enabled = false;
            this.DesignerBindingSource.DataSource = this.ActiveFunctionKeys;
        }

        protected override void Dispose(bool disposing)
        {
            this.SaveLayoutDesignerView();
            if (disposing)
            {
                // Detaching here stops the current list from calling back into a disposed view.
                this.ConnectPropertyChangeForActions(false);

                ((System.Windows.Forms.Control)this.gridControlDesigner).GotFocus -= new System.EventHandler(this.GridDesignerControlOnGotFocus);
                // Touching the property here creates the combo box if it was never used, so the
                // unsubscribe always has a target.
                this.ScreenBrowserComboBox.SelectionChangedByUser -= new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBoxScreensOnSelectionChangedByUser);
                // Removes the handler that sets selectFirstRowOnFocus when rows are added.
                this.DesignerBindingSource.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.DesignerBindingSourceOnListChanged);
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            // Runs on both paths, after the layout save and, when disposing, after the handlers
            // are detached.
            base.Dispose(disposing);
        }

        private void SaveLayoutDesignerView()
        {
            // Dispose can be reached more than once. This flag makes sure the layout is written
            // only once per instance, and the save runs before the disposing check so it happens
            // on both paths.
            if (isLayoutUpdate == false)
            {
                this.isLayoutUpdate = true;
                this.gridViewDesigner.SaveLayout(this.LayoutKey);
            }
        }

        /// <summary>
        /// Builds the grid with three columns bound by field name. FunctionString is read-only and
        /// cannot take focus. Key uses a button editor with typing disabled. KeyCode is the third.
        /// It also hides the designer control's add, delete, import/export and settings buttons. It
        /// subscribes only the two radio button Click handlers, and the Name it sets feeds
        /// LayoutKey.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FunctionKeyDesignerView));
            this.components = new System.ComponentModel.Container();
            this.designerViewControl = new Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl();
            this.gridControlDesigner = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl(this.components);
            this.gridViewDesigner = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView();
            this.gridColumnFunction = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemTextEditInput = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.gridColumnNumber = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnKey = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemButtonEditSelectKey = new Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemActionButtonEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.Add = new System.Windows.Forms.Button();
            this.comboBoxScreens = new System.Windows.Forms.Integration.ElementHost();
            this.radioButtonLocal = new System.Windows.Forms.RadioButton();
            this.radioButtonGlobal = new System.Windows.Forms.RadioButton();
            this.Clear = new System.Windows.Forms.Button();
            this.repositoryItemTextEditNumberInput = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlDesigner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDesigner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditSelectKey)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditNumberInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScaleDimensions = this.CurrentAutoScaleDimensions;
            this.designerViewControl.DesignerBase = null;
            this.designerViewControl.DesignerViewSerializationManager = null;
            resources.ApplyResources(this.designerViewControl, "designerViewControl1");
            this.designerViewControl.GridControl = this.gridControlDesigner;
            this.designerViewControl.Name = "designerViewControl1";
            this.designerViewControl.ShowAddButton = false;
            this.designerViewControl.ShowDeleteButton = false;
            this.designerViewControl.ShowExtraButton = false;
            this.designerViewControl.ShowImportExportButtons = false;
            this.designerViewControl.ShowSettingsButton = false;
            this.gridControlDesigner.AllowAddNewRow = true;
            this.gridControlDesigner.AllowDeleteRow = false;
            this.gridControlDesigner.AllowEditRow = true;
            this.gridControlDesigner.AutoCommitAllRows = false;
            this.gridControlDesigner.DesignerLoaderHost = null;
            resources.ApplyResources(this.gridControlDesigner, "gridControlDesigner");
            this.gridControlDesigner.EmbeddedNavigator.Name = "";
            this.gridControlDesigner.MainView = this.gridViewDesigner;
            this.gridControlDesigner.Name = "gridControlDesigner";
            this.gridControlDesigner.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEditInput,
            this.repositoryItemTextEditNumberInput,
            this.repositoryItemButtonEditSelectKey});
            this.gridControlDesigner.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewDesigner});
            this.gridViewDesigner.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.gridViewDesigner.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.gridViewDesigner.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.gridViewDesigner.Appearance.EvenRow.Options.UseBackColor = true;
            this.gridViewDesigner.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(110)))), ((int)(((byte)(253)))));
            this.gridViewDesigner.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.gridViewDesigner.Appearance.FocusedCell.Options.UseBackColor = true;
            this.gridViewDesigner.Appearance.FocusedCell.Options.UseForeColor = true;
            this.gridViewDesigner.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.gridViewDesigner.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gridViewDesigner.Appearance.FocusedRow.Options.UseForeColor = true;
            this.gridViewDesigner.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(115)))), ((int)(((byte)(116)))));
            this.gridViewDesigner.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.gridViewDesigner.Appearance.SelectedRow.Options.UseBackColor = true;
            this.gridViewDesigner.Appearance.SelectedRow.Options.UseForeColor = true;
            this.gridViewDesigner.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.gridColumnFunction,
            this.gridColumnKey,
            this.gridColumnNumber});
            this.gridViewDesigner.AutoCommitAllRows = false;
            this.gridViewDesigner.FireSelectionDoneOnDoubleClick = false;
            this.gridViewDesigner.GridControl = this.gridControlDesigner;
            this.gridViewDesigner.HandleLayoutInternally = false;
            this.gridViewDesigner.HorzScrollStep = 5;
            this.gridViewDesigner.Name = "gridViewDesigner";
            this.gridViewDesigner.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowForFocusedRow;
            resources.ApplyResources(this.gridColumnFunction, "gridColumnDescription");
            this.gridColumnFunction.ColumnEdit = this.repositoryItemTextEditInput;
            this.gridColumnFunction.CustomDataType = null;
            this.gridColumnFunction.FieldName = "FunctionString";
            this.gridColumnFunction.Name = "gridColumnDescription";
            this.gridColumnFunction.OptionsColumn.AllowEdit = false;
            this.gridColumnFunction.OptionsColumn.AllowFocus = false;
            this.gridColumnFunction.OptionsColumn.ReadOnly = true;
            this.gridColumnFunction.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            resources.ApplyResources(this.repositoryItemTextEditInput, "repositoryItemTextEditInput");
            this.repositoryItemTextEditInput.Name = "repositoryItemTextEditInput";
            this.repositoryItemTextEditInput.ReadOnly = true;
            resources.ApplyResources(this.gridColumnNumber, "gridColumnNumber");
            this.gridColumnNumber.CustomDataType = null;
            this.gridColumnNumber.FieldName = "KeyCode";
            this.gridColumnNumber.Name = "gridColumnNumber";
            resources.ApplyResources(this.gridColumnKey, "gridColumnKey");
            this.gridColumnKey.ColumnEdit = this.repositoryItemButtonEditSelectKey;
            this.gridColumnKey.CustomDataType = null;
            this.gridColumnKey.FieldName = "Key";
            this.gridColumnKey.Name = "gridColumnKey";
            resources.ApplyResources(this.repositoryItemButtonEditSelectKey, "repositoryItemButtonEditSelectKey");
            this.repositoryItemButtonEditSelectKey.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEditSelectKey.Name = "repositoryItemButtonEditSelectKey";
            this.repositoryItemButtonEditSelectKey.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.panelControl1.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            this.groupBox2.Controls.Add(this.Add);
            this.groupBox2.Controls.Add(this.Clear);
            this.groupBox2.Controls.Add(this.comboBoxScreens);
            this.groupBox2.Controls.Add(this.radioButtonGlobal);
            this.groupBox2.Controls.Add(this.radioButtonLocal);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            resources.ApplyResources(this.Add, "Add");
            this.Add.Name = "Add";
            this.Add.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.comboBoxScreens, "comboBoxScreens");
            this.comboBoxScreens.Name = "comboBoxScreens";
            this.comboBoxScreens.Child = null;
            resources.ApplyResources(this.radioButtonLocal, "radioButtonLocal");
            this.radioButtonLocal.Name = "radioButtonLocal";
            this.radioButtonLocal.TabStop = true;
            this.radioButtonLocal.UseVisualStyleBackColor = true;
            this.radioButtonLocal.Click += new System.EventHandler(this.UpdateViewOnClick);
            resources.ApplyResources(this.radioButtonGlobal, "radioButtonGlobal");
            this.radioButtonGlobal.Name = "radioButtonGlobal";
            this.radioButtonGlobal.TabStop = true;
            this.radioButtonGlobal.UseVisualStyleBackColor = true;
            this.radioButtonGlobal.Click += new System.EventHandler(this.UpdateDesignerOnClick);
            resources.ApplyResources(this.Clear, "Clear");
            this.Clear.Name = "Clear";
            this.Clear.UseVisualStyleBackColor = true;
            this.repositoryItemTextEditNumberInput.AllowFocused = false;
            resources.ApplyResources(this.repositoryItemTextEditNumberInput, "repositoryItemTextEditNumberInput");
            this.repositoryItemTextEditNumberInput.Name = "repositoryItemTextEditNumberInput";
            this.repositoryItemTextEditNumberInput.ReadOnly = true;
            this.Controls.Add(this.gridControlDesigner);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.designerViewControl);
            this.Name = "NetworkAdapterCopyDesigner";
            base.Controls.SetChildIndex(designerViewControl, 0); 
            base.Controls.SetChildIndex(panelControl1, 0); 
            base.Controls.SetChildIndex(gridControlDesigner, 0); 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ((System.ComponentModel.ISupportInitialize)(this.gridControlDesigner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDesigner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditSelectKey)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditNumberInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
