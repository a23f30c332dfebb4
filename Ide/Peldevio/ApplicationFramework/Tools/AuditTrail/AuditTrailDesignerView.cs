/*
 * Provides the editing view for an audit trail component. It lists the supported actions in a
 * grid, each with a checkbox saying whether that action is logged. It also lets the user choose
 * between FDA and circular logging and set a maximum size. InitializeView wires the
 * DesignerViewControl to the AuditTrail root component; OnLoad then builds the grid rows from the
 * action service, marking an action as not logged when its action name is in the component's
 * suppressed list. Checkbox edits and the select-all and deselect-all buttons write back into that
 * suppressed list, then notify the object change and clean the project's build files.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

using Core.Api.Service;

using Core.Controls.Api.Attributes;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    /// <summary>
    /// The help ID here is the same page that DesignerViewControl_HelpRequested opens for the
    /// logging-mode radio buttons.
    /// </summary>
    [HelpID("functions.html#how-to-use-the-audit-trail-function")]
    public class AuditTrailDesignerView : CaptionDesignerViewBase
    {
        /// <summary>
        /// Root component being edited; null if the designer root is not an AuditTrail, in which
        /// case InitializeView stops before wiring any handlers.
        /// </summary>
        private AuditTrail m_AuditTrail;

        /// <summary>
        /// Backing list of grid rows; assign it through the AuditTrailActionInfoList property so
        /// the base class's action property-change connection is turned off during the swap.
        /// </summary>
        private BindingList<AuditTrailActionInfo> m_AuditTrailActionInfoList;
        /// <summary>
        /// Set when the binding source reports an ItemChanged and consumed by the next grid focus,
        /// so that focus skips jumping to the first row.
        /// </summary>
        private bool m_ItemChanged;

        /// <summary>
        /// Cached on first use by the ProjectManager property.
        /// </summary>
        private IProjectManager m_ProjectManager;

        private IContainer components;
        private DesignerViewControl m_DesignerViewControl;
        private PeldevioGridControl m_AuditTrailGridControl;
        private RepositoryItemTextEdit m_NameRepositoryItemTextEdit;
        private RepositoryItemCheckEdit m_LogToAuditTrailRepositoryItemCheckEdit;
        private PeldevioGridCellSelectionView m_AuditTrailGridView;
        private PeldevioGridColumn m_NameGridColumn;
        private PeldevioGridColumn m_LogToAuditTrailGridColumn;

        public AuditTrailDesignerView()
        {
            InitializeComponent();
        }

        protected override void InitializeView()
        {
            base.InitializeView();

            // Every later step reads or binds m_AuditTrail, so nothing is wired up when the cast
            // fails.
            m_AuditTrail = base.DesignerHost.RootComponent as AuditTrail;
            if (m_AuditTrail == null)
            {
                return;
            }

            m_AuditTrail.Name = base.DesignerHost.RootComponent.Site.Name;

            m_DesignerViewControl.ShowDesignerTabControl = true;

            // Both radio buttons share one handler, which derives CyclicLogging from the FDA
            // button alone.
            m_DesignerViewControl.FdaRadioButton.CheckedChanged += OnFdaCheckedChanged;
            m_DesignerViewControl.CircularLoggingRadioButton.CheckedChanged += OnFdaCheckedChanged;
            m_DesignerViewControl.FdaRadioButton.Checked = (m_AuditTrail.CyclicLogging == false);
            m_DesignerViewControl.CircularLoggingRadioButton.Checked = (m_AuditTrail.CyclicLogging == true);
            m_DesignerViewControl.SelectAllButtonClick += OnSelectAllButtonClick;
            m_DesignerViewControl.DeselectAllButtonClick += OnDeselectAllButtonClick;

            m_DesignerViewControl.InitializeDataGridView(RootDesigner);

            m_LogToAuditTrailRepositoryItemCheckEdit.CheckedChanged += OnLogToAuditTrailCheckedChanged;
            m_AuditTrailGridControl.GotFocus += OnAuditTrailGridControlGotFocus;

            // Assigning fresh, empty menus replaces the text box's default context menu.
            m_DesignerViewControl.MaxSizeTextBox.ContextMenu = new System.Windows.Forms.ContextMenu();
            m_DesignerViewControl.MaxSizeTextBox.ContextMenuStrip = new ContextMenuStrip();
            // Binds the text to MaxSize; ApplyMaxSize validates typed text before it reaches the
            // property.
            m_DesignerViewControl.MaxSizeTextBox.DataBindings.Add("Text", m_AuditTrail, "MaxSize");
            m_DesignerViewControl.MaxSizeTextBox.KeyDown += OnMaxSizeTextBoxKeyDown;
            m_DesignerViewControl.MaxSizeTextBox.Validating += OnMaxSizeValidating;

            m_DesignerViewControl.FdaRadioButton.HelpRequested += this.DesignerViewControl_HelpRequested;
            m_DesignerViewControl.CircularLoggingRadioButton.HelpRequested += this.DesignerViewControl_HelpRequested;
            AddContextualHelpEventHandler();

            base.ConnectPropertyChangeForActions(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                RemoveContextualHelpEventHandler();
            }

            base.Dispose(disposing);
        }

        private void RemoveContextualHelpEventHandler()
        {
            m_DesignerViewControl.FdaRadioButton.HelpRequested -= this.DesignerViewControl_HelpRequested;
            m_DesignerViewControl.CircularLoggingRadioButton.HelpRequested -= this.DesignerViewControl_HelpRequested;
        }

        private void AddContextualHelpEventHandler()
        {
            m_DesignerViewControl.FdaRadioButton.HelpRequested += this.DesignerViewControl_HelpRequested;
            m_DesignerViewControl.CircularLoggingRadioButton.HelpRequested += this.DesignerViewControl_HelpRequested;
        }

        private void DesignerViewControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this.ShowContextualHelp("functions.html#how-to-use-the-audit-trail-function");
        }

        /// <summary>
        /// Turns the base class's action property-change connection off before replacing the list
        /// and back on afterwards, so that connection is never active during the swap.
        /// </summary>
        private BindingList<AuditTrailActionInfo> AuditTrailActionInfoList
        {
            get
            {
                return m_AuditTrailActionInfoList;
            }
            set
            {
                base.ConnectPropertyChangeForActions(false);
                m_AuditTrailActionInfoList = value;
                base.ConnectPropertyChangeForActions(true);
            }
        }

        private void RefreshView()
        {
            m_AuditTrailGridView.RefreshData();
            // Circular is set before FDA; each change fires OnFdaCheckedChanged, whose guard
            // writes CyclicLogging only when the value differs.
            m_DesignerViewControl.CircularLoggingRadioButton.Checked = m_AuditTrail.CyclicLogging;
            m_DesignerViewControl.FdaRadioButton.Checked = (m_AuditTrail.CyclicLogging == false);
        }

        /// <summary>
        /// Runs on Enter and on validation. Invalid text is discarded by restoring the component's
        /// current MaxSize into the box, so the component never receives a value below 1.
        /// </summary>
        private void ApplyMaxSize()
        {
            string errorMessage;
            int maxSizeInt;

            if (IsMaxSizeValid(m_DesignerViewControl.MaxSizeTextBox.Text, out errorMessage, out maxSizeInt) == false)
            {
                m_DesignerViewControl.MaxSizeTextBox.Text = m_AuditTrail.MaxSize.ToString();
                return;
            }

            m_AuditTrail.MaxSize = maxSizeInt;
        }

        /// <summary>
        /// Empty text fails as missing; text that does not parse or is below 1 fails as invalid,
        /// e.g. "0", "-5" or "abc". "1024" passes with maxSize 1024.
        /// </summary>
        private bool IsMaxSizeValid(string maxSizeStr, out string errorMessage, out int maxSize)
        {
            maxSize = 0;

            if (maxSizeStr.Length == 0)
            {
                errorMessage = TextsIde.AuditTrailErrorMessageMaxSizeRequired;
                return false;
            }
            else if (!Int32.TryParse(maxSizeStr, out maxSize) || maxSize < 1)
            {
                errorMessage = TextsIde.AuditTrailErrorMessageInvalidMaxSize;
                return false;
            }
            else
            {
                errorMessage = string.Empty;
                return true;
            }
        }

        private IProjectManager ProjectManager
        {
            get
            {
                if (m_ProjectManager == null)
                {
                    m_ProjectManager = ServiceContainerCF.GetService<IProjectManager>();
                }
                return m_ProjectManager;
            }
        }

        /// <summary>
        /// Each change to the suppressed list goes through here: the object-changed notification is
        /// raised and then the project's build files are cleaned.
        /// </summary>
        private void UpdateProject()
        {
            NotifyObjectChanged();
            ProjectManager.Project.CleanBuildFiles();
        }

        private void NotifyObjectChanged()
        {
            // The service is optional here; if it is not registered, the notification is skipped.
            IObjectNotificationService serviceSafe =
                ServiceContainerCF.GetServiceSafe<IObjectNotificationService>();
            if (serviceSafe != null)
            {
                serviceSafe.NotifyObjectChanged(false);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // On a repeated load the existing list is cleared and refilled rather than replaced.
            if (this.AuditTrailActionInfoList == null)
            {
                this.AuditTrailActionInfoList = new BindingList<AuditTrailActionInfo>();
            }
            else
            {
                this.AuditTrailActionInfoList.Clear();
            }

            var _suppressedLogActionNameList = m_AuditTrail.SuppressedLogActionNameList;

            // Actions are taken in their default sort order, and one documentation action is left
            // out of the grid.
            foreach (IActionInfo _actionInfo in ServiceContainerCF.GetService<IActionService>()
                         .GetAllSupportedActions().OrderBy(x => x))
            {
                if (_actionInfo.Name == "AuditTrailActionDocumentationFunction")
                {
                    continue;
                }

                var _logToAuditTrail = true;
                // A row starts checked unless its action name is suppressed, so a suppressed list
                // of ["Save"] makes only that action's row unchecked.
                if (_suppressedLogActionNameList.Contains(_actionInfo.ActionName))
                {
                    _logToAuditTrail = false;
                }

                AuditTrailActionInfo _auditTrailActionInfo =
                    new AuditTrailActionInfo(_actionInfo.Name, _actionInfo.ActionName, _logToAuditTrail);
                this.AuditTrailActionInfoList.Add(_auditTrailActionInfo);
            }

            this.DesignerBindingSource.DataSource = this.AuditTrailActionInfoList;
            this.DesignerBindingSource.AllowNew = false;
            this.m_AuditTrailGridControl.DataSource = this.DesignerBindingSource;
            // Handlers are attached after the data source is set and the view is refreshed, so
            // that first assignment does not set m_ItemChanged or refresh twice.
            this.DesignerBindingSource.DataSourceChanged += this.OnDesignerBindingSourceDataSourceChanged;
            this.RefreshView();
            this.DesignerBindingSource.ListChanged += this.OnDesignerBindingSourceListChanged;
        }

        /// <summary>
        /// Reads the action from the grid's current row, because the check editor is shared by
        /// every row. The list and project change only when the new check state disagrees with the
        /// list. Checking a suppressed action removes its name; unchecking an unsuppressed one adds
        /// it.
        /// </summary>
        private void OnLogToAuditTrailCheckedChanged(object actionObj, EventArgs args)
        {
            var _selectedAuditTrailActionInfo = this.m_AuditTrailGridView.CurrentRow as AuditTrailActionInfo;
            if (_selectedAuditTrailActionInfo == null)
            {
                return;
            }

            var _checkEditControl = actionObj as CheckEdit;
            if (_checkEditControl == null)
            {
                return;
            }

            if (this.m_AuditTrail.SuppressedLogActionNameList.Contains(_selectedAuditTrailActionInfo.ActionName))
            {
                if (_checkEditControl.Checked)
                {
                    this.m_AuditTrail.SuppressedLogActionNameList.Remove(_selectedAuditTrailActionInfo.ActionName);
                    this.UpdateProject();
                }
            }
            else if (!_checkEditControl.Checked)
            {
                this.m_AuditTrail.SuppressedLogActionNameList.Add(_selectedAuditTrailActionInfo.ActionName);
                this.UpdateProject();
            }
        }

        private void OnDesignerBindingSourceDataSourceChanged(object sender, EventArgs e)
        {
            this.RefreshView();
        }

        private void OnDesignerBindingSourceListChanged(object sender, ListChangedEventArgs e)
        {
            // ResetItem triggered by grid view triggers validataion in grid, this is to prevent unnecessary validataion
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                this.m_ItemChanged = true;
            }
        }

        /// <summary>
        /// Entering the grid normally selects the first row's checkbox cell. If an item change just
        /// happened, the selection is left alone and the flag is reset instead.
        /// </summary>
        private void OnAuditTrailGridControlGotFocus(object sender, EventArgs e)
        {
            if (!this.m_ItemChanged && this.m_AuditTrailGridView.RowCount > 0)
            {
                this.m_AuditTrailGridView.SelectAndFocusRow(0);
                this.m_AuditTrailGridView.SelectCell(0, this.m_LogToAuditTrailGridColumn);
            }
            else
            {
                this.m_ItemChanged = false;
            }
        }

        private void OnFdaCheckedChanged(object sender, EventArgs e)
        {
            // FDA checked means CyclicLogging is false. Choosing circular unchecks FDA and so sets
            // it to true; the guard avoids writing an unchanged value.
            if (this.m_AuditTrail.CyclicLogging != (m_DesignerViewControl.FdaRadioButton.Checked == false))
            {
                this.m_AuditTrail.CyclicLogging = (m_DesignerViewControl.FdaRadioButton.Checked == false);
            }
        }

        private void OnDeselectAllButtonClick(object sender, EventArgs e)
        {
            if (this.AuditTrailActionInfoList == null)
            {
                return;
            }

            // Clearing first means the list ends with exactly one entry per grid row, however many
            // entries it held before.
            this.m_AuditTrail.SuppressedLogActionNameList.Clear();
            foreach (IAuditTrailActionInfo _auditTrailInfo in this.AuditTrailActionInfoList)
            {
                _auditTrailInfo.LogToAuditTrail = false;
                this.m_AuditTrail.SuppressedLogActionNameList.Add(_auditTrailInfo.ActionName);
            }

            this.UpdateProject();
            // Rows were changed directly rather than through the grid, so the grid is refreshed to
            // show the new check states.
            this.m_AuditTrailGridView.RefreshData();
        }

        private void OnSelectAllButtonClick(object sender, EventArgs e)
        {
            if (this.AuditTrailActionInfoList == null)
            {
                return;
            }

            foreach (IAuditTrailActionInfo _auditTrailInfo in this.AuditTrailActionInfoList)
            {
                _auditTrailInfo.LogToAuditTrail = true;
            }

            // With every action logged, nothing stays suppressed.
            this.m_AuditTrail.SuppressedLogActionNameList.Clear();
            this.UpdateProject();
            this.m_AuditTrailGridView.RefreshData();
        }

        private void OnMaxSizeTextBoxKeyDown(object sender, KeyEventArgs args)
        {
            if (args.KeyCode == Keys.Enter)
            {
                ApplyMaxSize();
            }
        }

        private void OnMaxSizeValidating(object sender, CancelEventArgs e)
        {
            ApplyMaxSize();
        }

        /// <summary>
        /// Builds the child controls and the grid with two columns bound to the Name and
        /// LogToAuditTrail fields. The check editor used by the LogToAuditTrail column is the one
        /// InitializeView hooks for checkbox changes. Initialization is wrapped in
        /// BeginInit/EndInit and a suspended layout, so settings apply together.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AuditTrailDesignerView));
            this.m_DesignerViewControl = new DesignerViewControl();
            this.m_AuditTrailGridControl = new PeldevioGridControl(this.components);
            this.m_AuditTrailGridView = new PeldevioGridCellSelectionView();
            this.m_NameGridColumn = new PeldevioGridColumn();
            this.m_NameRepositoryItemTextEdit = new RepositoryItemTextEdit();
            this.m_LogToAuditTrailGridColumn = new PeldevioGridColumn();
            this.m_LogToAuditTrailRepositoryItemCheckEdit = new RepositoryItemCheckEdit();
            ((ISupportInitialize)this.m_AuditTrailGridControl).BeginInit();
            ((ISupportInitialize)this.m_AuditTrailGridView).BeginInit();
            ((ISupportInitialize)this.m_NameRepositoryItemTextEdit).BeginInit();
            ((ISupportInitialize)this.m_LogToAuditTrailRepositoryItemCheckEdit).BeginInit();
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScaleDimensions = this.CurrentAutoScaleDimensions;
            //
            // m_DesignerViewControl
            //
            resources.ApplyResources(this.m_DesignerViewControl, "m_DesignerViewControl");
            this.m_DesignerViewControl.DesignerBase = null;
            this.m_DesignerViewControl.DesignerViewSerializationManager = null;
            this.m_DesignerViewControl.GridControl = this.m_AuditTrailGridControl;
            this.m_DesignerViewControl.Name = "m_DesignerViewControl";
            this.m_DesignerViewControl.ShowAddButton = false;
            this.m_DesignerViewControl.ShowAuditTrailButtons = true;
            this.m_DesignerViewControl.ShowDeleteButton = false;
            this.m_DesignerViewControl.ShowExtraButton = false;
            this.m_DesignerViewControl.ShowImportExportButtons = false;
            this.m_DesignerViewControl.ShowSelectionButton = false;
            this.m_DesignerViewControl.ShowSettingsButton = false;
            //
            // m_AuditTrailGridControl
            //
            this.m_AuditTrailGridControl.AllowAddNewRow = true;
            this.m_AuditTrailGridControl.AllowDeleteRow = true;
            this.m_AuditTrailGridControl.AllowEditRow = true;
            this.m_AuditTrailGridControl.AutoCommitAllRows = false;
            resources.ApplyResources(this.m_AuditTrailGridControl, "m_AuditTrailGridControl");
            this.m_AuditTrailGridControl.MainView = this.m_AuditTrailGridView;
            this.m_AuditTrailGridControl.Name = "m_AuditTrailGridControl";
            this.m_AuditTrailGridControl.RepositoryItems.AddRange(new RepositoryItem[] {
                this.m_NameRepositoryItemTextEdit,
                this.m_LogToAuditTrailRepositoryItemCheckEdit});
            this.m_AuditTrailGridControl.ViewCollection.AddRange(new BaseView[] {
                this.m_AuditTrailGridView});
            //
            // m_AuditTrailGridView
            //
            this.m_AuditTrailGridView.Appearance.EvenRow.BackColor = Color.FromArgb(50, 224, 224, 224);
            this.m_AuditTrailGridView.Appearance.EvenRow.BackColor2 = Color.GhostWhite;
            this.m_AuditTrailGridView.Appearance.EvenRow.GradientMode = LinearGradientMode.ForwardDiagonal;
            this.m_AuditTrailGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.m_AuditTrailGridView.Appearance.FocusedCell.BackColor = Color.FromArgb(150, 185, 222);
            this.m_AuditTrailGridView.Appearance.FocusedCell.ForeColor = Color.FromArgb(30, 30, 30);
            this.m_AuditTrailGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.m_AuditTrailGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.m_AuditTrailGridView.Appearance.FocusedRow.ForeColor = Color.FromArgb(30, 30, 30);
            this.m_AuditTrailGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.m_AuditTrailGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.m_AuditTrailGridView.Appearance.SelectedRow.BackColor = Color.FromArgb(150, 200, 230);
            this.m_AuditTrailGridView.Appearance.SelectedRow.ForeColor = Color.FromArgb(30, 30, 30);
            this.m_AuditTrailGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.m_AuditTrailGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.m_AuditTrailGridView.AutoCommitAllRows = false;
            this.m_AuditTrailGridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
                this.m_NameGridColumn,
                this.m_LogToAuditTrailGridColumn});
            this.m_AuditTrailGridView.FireSelectionDoneOnDoubleClick = false;
            this.m_AuditTrailGridView.GridControl = this.m_AuditTrailGridControl;
            this.m_AuditTrailGridView.HorzScrollStep = 3;
            this.m_AuditTrailGridView.Name = "m_AuditTrailGridView";
            this.m_AuditTrailGridView.OptionsView.ShowButtonMode = ShowButtonModeEnum.ShowForFocusedRow;
            //
            // m_NameGridColumn
            //
            resources.ApplyResources(this.m_NameGridColumn, "m_NameGridColumn");
            this.m_NameGridColumn.ColumnEdit = this.m_NameRepositoryItemTextEdit;
            this.m_NameGridColumn.CustomDataType = null;
            this.m_NameGridColumn.FieldName = "Name";
            this.m_NameGridColumn.Name = "m_NameGridColumn";
            //
            // m_NameRepositoryItemTextEdit
            //
            resources.ApplyResources(this.m_NameRepositoryItemTextEdit, "m_NameRepositoryItemTextEdit");
            this.m_NameRepositoryItemTextEdit.Name = "m_NameRepositoryItemTextEdit";
            this.m_NameRepositoryItemTextEdit.ReadOnly = false;
            //
            // m_LogToAuditTrailGridColumn
            //
            resources.ApplyResources(this.m_LogToAuditTrailGridColumn, "m_LogToAuditTrailGridColumn");
            this.m_LogToAuditTrailGridColumn.ColumnEdit = this.m_LogToAuditTrailRepositoryItemCheckEdit;
            this.m_LogToAuditTrailGridColumn.CustomDataType = null;
            this.m_LogToAuditTrailGridColumn.FieldName = "LogToAuditTrail";
            this.m_LogToAuditTrailGridColumn.Name = "m_LogToAuditTrailGridColumn";
            //
            // m_LogToAuditTrailRepositoryItemCheckEdit
            //
            resources.ApplyResources(this.m_LogToAuditTrailRepositoryItemCheckEdit, "m_LogToAuditTrailRepositoryItemCheckEdit");
            this.m_LogToAuditTrailRepositoryItemCheckEdit.Name = "m_LogToAuditTrailRepositoryItemCheckEdit";
            //
            // AuditTrailDesignerView
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_AuditTrailGridControl);
            this.Controls.Add(this.m_DesignerViewControl);
            this.Name = "AuditTrailDesignerView";
            this.Controls.SetChildIndex(this.m_DesignerViewControl, 0);
            this.Controls.SetChildIndex(this.m_AuditTrailGridControl, 0);
            ((ISupportInitialize)this.m_AuditTrailGridControl).EndInit();
            ((ISupportInitialize)this.m_AuditTrailGridView).EndInit();
            ((ISupportInitialize)this.m_NameRepositoryItemTextEdit).EndInit();
            ((ISupportInitialize)this.m_LogToAuditTrailRepositoryItemCheckEdit).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
