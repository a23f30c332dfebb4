/*
 * A user control that shows audit trail entries from the audit trail service in a SmartGrid,
 * sorted by time stamp. The constructor builds one grid column per known mapping name and binds
 * the service's log items; setting VisibleColumns then picks which of those columns appear and
 * gives them headers and widths. Clicking the time stamp header flips the service's sort direction
 * and re-sorts the bound list. Colour, font and style properties are pushed straight onto the grid
 * and its scroll bars, and the font itself is only built at EndInit. Explicit interface members
 * hook the control into key panel navigation, security-driven visibility and enabled state,
 * translation and hibernation, where activation reloads the entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;
using Resco.Controls.ScrollBar;
using Resco.Controls.SmartGrid;
using Core.Controls.Api.Designer;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Core.Controls.Api.Lifecycle;
using Core.Component.Api.ComponentModel;
using VScrollBar = Resco.Controls.ScrollBar.VScrollBar;
using HScrollBar = Resco.Controls.ScrollBar.HScrollBar;

namespace Peldevio.ApplicationFramework.Controls.AuditTrail
{
    public class AuditTrailViewerCF : UserControl, IVisibilityBasedDynamicsSupport, IOwnedControl, IEnabledBasedDynamicsSupport, ISupportInitialize, ISupportApplyResource, IKeyPanelEditControl, IHibernation, IFontObject
    {
        /// <summary>
        /// Caller-supplied visibility flag; it is combined with the security check in
        /// ReevaluateVisibility rather than written to Visible directly.
        /// </summary>
        private bool visibleDynamicsValue;
        /// <summary>
        /// While true, ReevaluateVisibility is allowed to set Visible; DisableVisibleDynamics
        /// clears it and nothing in this class sets it back after construction.
        /// </summary>
        private bool isLibraryVisibilityHandled;
        private bool enabledDynamicsValue;
        private bool isLibraryEnableHandled;
        /// <summary>
        /// Column instances are created once and reused: SetColumns clears the grid and re-adds
        /// these same objects, overwriting their header text and width each time.
        /// </summary>
        private Column timeStampColumn;
        private Column authorColumn;
        private Column critLevelColumn;
        private Column areaColumn;
        private Column messageColumn;
        private Column userNestedAuthorColumn;
        /// <summary>
        /// Maps each mapping name to its column; filled once by CreateColumnMap and read by
        /// SetColumns.
        /// </summary>
        private Dictionary<string, Column> columnMap;
        private Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF columnHeaderBackgroundColor = Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF.Empty;
        private Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF background = Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF.Empty;
        /// <summary>
        /// Stays null until VisibleColumns is set; ApplyTranslations reads it for every column
        /// currently in the grid.
        /// </summary>
        private IColumnInfo[] visibleColumns;
        /// <summary>
        /// Cached by the AuditService property on first successful lookup.
        /// </summary>
        private Peldevio.ApplicationFramework.Interfaces.IAuditTrailService auditService;
        /// <summary>
        /// Backing field for InEditMode; IsSelected reads it to decide whether the grid or the
        /// control itself must hold focus.
        /// </summary>
        private bool keyPanelEditMode;
        /// <summary>
        /// The initial font values are only stored and returned through IFontObject; no other
        /// member of this class reads them.
        /// </summary>
        private string initialFontFamily;
        private int initialFontSize;
        private string fontFamily;
        private int fontSize;
        private bool bold;
        private bool italic;
        private System.ComponentModel.IContainer components;
        private Resco.Controls.SmartGrid.SmartGrid grid;

        /// <summary>
        /// Order matters: the grid must exist before any property touches it, the column map must
        /// exist before VisibleColumns can be applied, and the data source must be bound before its
        /// row count is read.
        /// </summary>
        public AuditTrailViewerCF()
        {
            this.InitializeComponent();
            // These setters only store fields; the Font object is built later from them in SetFont
            // when EndInit runs.
            FontFamily = "DefaultFontFamily";
            FontSizePixels = 11;
            Bold = false;
            Italic = false;
            CreateColumnMap();
            // Binds the service's log items, or a single placeholder row when the service returns
            // no list.
            PresentBuffer();
            // Reads the list PresentBuffer just bound, so it has to follow that call.
            KeepRecordsOfOldestAuditTrailEntries();
            this.grid.HeaderClick += new Resco.Controls.SmartGrid.CellClickHandler(this.grid_HeaderClick);
            // Arrow key navigation inside the grid is switched on only on a key panel system, as
            // reported by the global system settings.
            this.grid.KeyNavigation = IsKeyPanel;
            visibleDynamicsValue = true;
            isLibraryVisibilityHandled = true;
            enabledDynamicsValue = true;
            isLibraryEnableHandled = true;
            // Installs the scroll bars whose parts the Background and Foreground setters later
            // cast and recolour, so those setters rely on this call having run.
            SetScrollProperties();
        }

        /// <summary>
        /// Lazily resolves the audit trail service; while the container returns null the field
        /// stays null and the lookup is retried on the next access.
        /// </summary>
        private IAuditTrailService AuditService
        {
            get
            {
                if (auditService == null)
                    auditService = ServiceContainerCF.GetService<IAuditTrailService>();
                return auditService;
            }
        }

        #region IAuditTrailViewerObject members

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public IColumnInfo[] VisibleColumns
        {
            get { return visibleColumns; }
            // Assigning rebuilds the grid's column set at once; a null array makes SetColumns
            // throw when it reads its length.
            set
            {
                visibleColumns = value;
                SetColumns(value);
            }
        }

        public string FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }

        [PeldevioDefaultValue(11)]
        public int FontSizePixels
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        [PeldevioDefaultValue(false)]
        public bool Bold
        {
            get { return bold; }
            set { bold = value; }
        }

        [PeldevioDefaultValue(false)]
        public bool Italic
        {
            get { return italic; }
            set { italic = value; }
        }

        /// <summary>
        /// Setting the font applies the same font to both grid cells and grid headers; the getter
        /// still returns the base control font.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                grid.Font = value;
                grid.HeaderFont = value;
            }
        }

        public virtual BrushCF ColumnHeaderBackgroundColor
        {
            get
            {
                return columnHeaderBackgroundColor;
            }
            set
            {
                // Skips all grid work when the same brush is assigned again.
                if (columnHeaderBackgroundColor == value)
                    return;

                columnHeaderBackgroundColor = value;
                // Only the brush's StartColor reaches the grid, so any further colours in the
                // brush have no effect on the header.
                grid.HeaderBackColor = value.StartColor;
            }
        }

        public virtual BrushCF Background
        {
            get
            {
                return background;
            }
            set
            {
                // Every grid and scroll bar surface below gets the one StartColor. Because
                // SetScrollProperties shares one track and one button object per bar, setting
                // LowTrack and HighTrack (or both arrow buttons) colours the same object twice.
                if (background == value)
                    return;

                background = value;

                ((VScrollBar)grid.VScrollBar).UpButton.Color = value.StartColor;
                // The DefaultHighlight objects are reached through the ScrollBarButton,
                // ScrollBarThumb and ScrollBarTrack types, not through this grid, so these
                // assignments are not limited to this control's instance.
                ScrollBarButton.DefaultHighlight.Color = value.StartColor;
                ((HScrollBar)grid.HScrollBar).Thumb.Color = value.StartColor;
                ((HScrollBar)grid.HScrollBar).LeftButton.Color = value.StartColor;
                ((VScrollBar)grid.VScrollBar).Thumb.Color = value.StartColor;
                grid.BackColor = value.StartColor;
                grid.AlternatingBackColor = value.StartColor;
                ((VScrollBar)grid.VScrollBar).LowTrack.Color = value.StartColor;
                ScrollBarThumb.DefaultHighlight.Color = value.StartColor;
                ((HScrollBar)grid.HScrollBar).RightButton.Color = value.StartColor;
                ((VScrollBar)grid.VScrollBar).DownButton.Color = value.StartColor;
                ScrollBarTrack.DefaultHighlight.Color = value.StartColor;
                ((HScrollBar)grid.HScrollBar).LowTrack.Color = value.StartColor;
                grid.BackgroundColor = value.StartColor;
                ((VScrollBar)grid.VScrollBar).HighTrack.Color = value.StartColor;
                ((HScrollBar)grid.HScrollBar).HighTrack.Color = value.StartColor;
            }
        }

        /// <summary>
        /// There is no backing field: the header fore colour of the grid is the stored value, and
        /// every other foreground surface is set to match it.
        /// </summary>
        public virtual Color Foreground
        {
            get
            {
                return grid.HeaderForeColor;
            }
            set
            {
                // The equality check compares against the grid header colour, so a value already
                // applied to the header skips the whole update.
                if (grid.HeaderForeColor == value)
                    return;

                grid.HeaderForeColor = value;
                ((HScrollBar)grid.HScrollBar).RightButton.ArrowColor = value;
                ScrollBarThumb.DefaultHighlight.GripColor = value;
                grid.ForeColor = value;
                ((VScrollBar)grid.VScrollBar).DownButton.ArrowColor = value;
                ((HScrollBar)grid.HScrollBar).LeftButton.ArrowColor = value;
                grid.AlternatingForeColor = value;
                ((HScrollBar)grid.HScrollBar).Thumb.GripColor = value;
                ((VScrollBar)grid.VScrollBar).UpButton.ArrowColor = value;
                ScrollBarButton.DefaultHighlight.ArrowColor = value;
                ((VScrollBar)grid.VScrollBar).Thumb.GripColor = value;
            }
        }

        /// <summary>
        /// Reading reports only the header style; writing sets header and selection style together.
        /// </summary>
        [PeldevioDefaultValue(true)]
        public bool VistaStyle
        {
            get
            {
                return grid.HeaderVistaStyle;
            }
            set
            {
                grid.HeaderVistaStyle = value;
                grid.SelectionVistaStyle = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Only a click on the time stamp column header changes anything; clicks on other headers
        /// are ignored.
        /// </summary>
        private void grid_HeaderClick(object sender, CellEventArgs e)
        {
            if (e.Cell.Column != timeStampColumn)
                return;

            ToggleSortOrder();
        }

        private void ToggleSortOrder()
        {
            // A null setting counts as false, so the first toggle goes from null to true (oldest
            // first), then true to false, and so on; the choice is kept on the service, not on
            // this control.
            AuditService.SortOnOldestTimeStampFirst = !AuditService.SortOnOldestTimeStampFirst.GetValueOrDefault();
            SortDataSource();
        }

        private void SortDataSource()
        {
            // The list is sorted in place; when the grid is bound to anything other than a List of
            // IAuditStorableItem, nothing is sorted.
            List<IAuditStorableItem> currentDataSource = grid.DataSource as List<IAuditStorableItem>;
            if (null == currentDataSource)
                return;

            SortDataSource(currentDataSource);
            // The same sorted list is assigned back to the grid after sorting.
            grid.DataSource = currentDataSource;
        }
        
        /// <summary>
        /// Presents the contents of AuditBuffer to the user
        /// </summary>
        private void PresentBuffer()
        {
            // The as cast keeps the service's own list object, so sorting here reorders the list
            // the service returned.
            List<IAuditStorableItem> dataSource = AuditService.GetLogItems() as List<IAuditStorableItem>;
            if (dataSource != null)
            {
                SortDataSource(dataSource);  
            }
            else
            {
                // When the service gives back null or a collection that is not such a List, the
                // grid is bound to one placeholder item so it still has a row.
                dataSource = new List<IAuditStorableItem> { new AuditStorableItem(string.Empty) };
            }

            grid.DataSource = dataSource;
        }

        /// <summary>
        /// Sort rule: a null or false SortOnOldestTimeStampFirst sorts newest first; only an
        /// explicit true sorts oldest first.
        /// </summary>
        private void SortDataSource(List<IAuditStorableItem> currsource)
        {
            if (null == currsource)
                return;

            if (AuditService.SortOnOldestTimeStampFirst == null || AuditService.SortOnOldestTimeStampFirst.Value == false)
                currsource.Sort(AuditTrailEntryComparer.CompareAuditTrailEntriesByTimeStampNewestFirst);
            else
                currsource.Sort(AuditTrailEntryComparer.CompareAuditTrailEntriesByTimeStampOldestFirst);
        }

        /// <summary>
        /// Creates one Column per supported field; CreateColumnMap names them and registers them.
        /// </summary>
        private void CreateColumns()
        {
            authorColumn = new Column();
            userNestedAuthorColumn = new Column();
            areaColumn = new Column();
            timeStampColumn = new Column();
            critLevelColumn = new Column();
            messageColumn = new Column();
        }

        /// <summary>
        /// Builds the fresh columns and the name-to-column map together, so after this call every
        /// supported mapping name resolves to exactly one column.
        /// </summary>
        private void CreateColumnMap()
        {
            CreateColumns();

            columnMap = new Dictionary<string, Column>();
            SetDescritivePropertiesForMappingToColumn(messageColumn, AuditTrailCommonColumnMapping.Message);
            SetDescritivePropertiesForMappingToColumn(critLevelColumn, AuditTrailCommonColumnMapping.CriticalLevel);
            SetDescritivePropertiesForMappingToColumn(authorColumn, AuditTrailCommonColumnMapping.Author);
            SetDescritivePropertiesForMappingToColumn(areaColumn, AuditTrailCommonColumnMapping.Area);
            SetDescritivePropertiesForMappingToColumn(timeStampColumn, AuditTrailCommonColumnMapping.TimeStamp);
            SetDescritivePropertiesForMappingToColumn(userNestedAuthorColumn, AuditTrailCommonColumnMapping.UserClass);
        }

        /// <summary>
        /// The mapping name becomes both the column Name, which ApplyTranslations matches against
        /// VisibleColumns, and the DataMember the grid binds to. Dictionary.Add throws if two
        /// mapping names are equal.
        /// </summary>
        private void SetDescritivePropertiesForMappingToColumn(Column gridColumn, string nameMappingToColumn)
        {
            gridColumn.Name = nameMappingToColumn;
            gridColumn.DataMember = nameMappingToColumn;
            columnMap.Add(nameMappingToColumn, gridColumn);
        }

        private void SetColumns(IColumnInfo[] columns)
        {
            // Every call starts from an empty column set, so the grid ends up holding exactly the
            // requested columns that have a mapping.
            grid.Columns.Clear();

            for (int i = 0; i < columns.Length; i++)
            {
                Column column;
                // A mapping name with no matching column leaves column null and the entry is
                // skipped without error.
                columnMap.TryGetValue(columns[i].MappingName, out column);
                if (column != null)
                {
                    column.HeaderText = columns[i].HeaderName;
                    // The width is cast to int before it is given to the grid column.
                    column.Width = (int)columns[i].ColumnWidth;
                    grid.Columns.Add(column);
                }
            }
        }

        /// <summary>
        /// Replaces each grid column header with the translation of the HeaderName from
        /// VisibleColumns.
        /// </summary>
        private void ApplyTranslations()
        {
            foreach (Column xmlColumn in this.grid.Columns)
            {
                // First throws if no entry matches; a match is found whenever VisibleColumns has
                // not changed since SetColumns, because SetColumns only adds columns whose Name
                // equals one of its MappingNames. With no columns in the grid the loop does
                // nothing.
                Peldevio.ApplicationFramework.Interfaces.IColumnInfo columnInfo = this.VisibleColumns
                    .First(c => c.MappingName == xmlColumn.Name);
                xmlColumn.HeaderText = columnInfo.HeaderName.GetTranslation();
            }

            // Invalidating the grid schedules a repaint so the new header texts are drawn.
            grid.Invalidate();
        }

        /// <summary>
        /// Sets the grid's expected row count to the number of entries currently bound; it does
        /// nothing when the grid is not bound to a List of IAuditStorableItem.
        /// </summary>
        private void KeepRecordsOfOldestAuditTrailEntries()
        {
            List<IAuditStorableItem> currentSource = grid.DataSource as List<IAuditStorableItem>;
            if (null == currentSource)
                return;

            grid.ExpectedRows = currentSource.Count();
        }

        /// <summary>
        /// Gives the grid its own scroll bar objects so the Background and Foreground setters can
        /// recolour every part of them.
        /// </summary>
        private void SetScrollProperties()
        {
            VScrollBar verticalScrollBar = new VScrollBar();
            ScrollBarTrack verticalTrack = new ScrollBarTrack();
            // A single track object serves as both low and high track of the vertical bar.
            verticalScrollBar.LowTrack = verticalTrack;
            verticalScrollBar.HighTrack = verticalTrack;
            // One button object is used for both the up and down arrow.
            ScrollBarButton verticalButton = new ScrollBarButton();
            verticalScrollBar.DownButton = verticalButton;
            verticalScrollBar.UpButton = verticalButton;
            ScrollBarThumb verticalThumb = new ScrollBarThumb();
            verticalScrollBar.Thumb = verticalThumb;
            this.grid.VScrollBar = verticalScrollBar;

            // The horizontal bar is built the same way: one shared track, one shared button for
            // left and right, one thumb.
            HScrollBar horizontalScrollBar = new HScrollBar();
            ScrollBarTrack horizontalTrack = new ScrollBarTrack();
            horizontalScrollBar.LowTrack = horizontalTrack;
            horizontalScrollBar.HighTrack = horizontalTrack;
            ScrollBarButton horizontalButton = new ScrollBarButton();
            horizontalScrollBar.LeftButton = horizontalButton;
            horizontalScrollBar.RightButton = horizontalButton;
            ScrollBarThumb horizontalThumb = new ScrollBarThumb();
            horizontalScrollBar.Thumb = horizontalThumb;
            this.grid.HScrollBar = horizontalScrollBar;
        }

        /// <summary>
        /// Builds the Font from the four font properties and recalculates row heights from the
        /// pixel size; the IFontObject setters rebuild the Font only and leave row heights
        /// unchanged.
        /// </summary>
        private void SetFont()
        {
            this.Font = TextMeasurementHelper.GetFont(this.FontFamily, this.FontSizePixels, this.Bold, this.Italic, false);
            GridHelper.CalculateAndSetRowHeights(this.grid, this.FontSizePixels);
        }

        private void UnregisterFromEvents()
        {
            // Removing a newly built delegate works because delegates with the same target and
            // method compare equal.
            this.grid.HeaderClick -= new Resco.Controls.SmartGrid.CellClickHandler(this.grid_HeaderClick);
        }

        #endregion


        /// <summary>
        /// False when the global instance or its system settings are missing.
        /// </summary>
        private bool IsKeyPanel
        {
            get
            {
                GlobalsBase globals = GlobalsBase.Instance;
                return globals != null && globals.SystemSettings != null && globals.SystemSettings.IsKeyPanel;
            }
        }

        /// <summary>
        /// A change of edit mode moves focus between the grid and the control; assigning the
        /// current value again does nothing.
        /// </summary>
        private bool InEditMode
        {
            get
            {
                return keyPanelEditMode;
            }

            set
            {
                if (keyPanelEditMode == value)
                    return;

                keyPanelEditMode = value;
                FocusOnEditControl();
            }
        }

        /// <summary>
        /// Always returns false, so a toggle request never enters editing; subclasses can override
        /// this.
        /// </summary>
        protected virtual bool KeyPanelEditToggle()
        {
            // no editing is allowed
            return false;
        }

        /// <summary>
        /// Returns false for every key event; subclasses can override this.
        /// </summary>
        protected virtual bool KeyPanelHandleKeyEvent(TerminalKeyEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Runs after keyPanelEditMode has been updated, so IsSelected checks the element that
        /// should own focus in the new mode and returns early if it already has it.
        /// </summary>
        private void FocusOnEditControl()
        {
            if (IsSelected)
                return;

            // In edit mode the grid is enabled and focused so it takes input; outside it the grid
            // is disabled and the control itself takes focus.
            if (InEditMode)
            {
                this.grid.Enabled = true;
                this.grid.Focus();
            }
            else
            {
                this.grid.Enabled = false;
                this.Focus();
            }
        }

        protected virtual bool KeyPanelIsEditable
        {
            get { return true; }
        }

        /// <summary>
        /// Selectable only while the control is both visible and enabled.
        /// </summary>
        protected virtual bool KeyPanelIsSelectable
        {
            get
            {
                return (this.Visible && this.Enabled);
            }
        }

        private bool IsSelected
        {
            get
            {
                // In edit mode selection means the grid has focus; otherwise it means the control
                // itself has focus.
                return keyPanelEditMode == true ? this.grid.Focused : this.Focused;
            }
        }

        #region IKeyPanelEditControl

        bool IKeyPanelEditControl.IsEditable
        {
            get { return KeyPanelIsEditable; }
        }

        bool IKeyPanelEditControl.IsSelectable
        {
            get { return KeyPanelIsSelectable; }
        }

        bool IKeyPanelEditControl.IsSelected
        {
            get { return IsSelected; }
        }

        bool IKeyPanelEditControl.Toggle()
        {
            return KeyPanelEditToggle();
        }

        void IKeyPanelEditControl.Select()
        {
            FocusOnEditControl();
        }

        bool IKeyPanelEditControl.InEditMode
        {
            get
            {
                return InEditMode;
            }
            set
            {
                InEditMode = value;
            }
        }

        /// <summary>
        /// True once InitializeComponent has created the grid.
        /// </summary>
        bool IKeyPanelEditControl.EnsureEditControlExists()
        {
            return (this.grid != null);
        }

        bool IKeyPanelEditControl.HandleKeyEvent(TerminalKeyEventArgs args)
        {
            return KeyPanelHandleKeyEvent(args);
        }

        void IKeyPanelEditControl.KeyPanelCancelEdit()
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether the visibility dynamics are enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if visibility dynamics are enabled; otherwise, <c>false</c>.
        /// </value>
        [PeldevioDefaultValue(true)]
        public bool VisibleDynamicsValue
        {
            get
            {
                return visibleDynamicsValue;
            }
            // Setting the current value again skips re-evaluation.
            set
            {
                if (visibleDynamicsValue == value)
                    return;

                visibleDynamicsValue = value;

                ReevaluateVisibility();
            }
        }

        /// <summary>
        /// Re-evaluates visibility of the control
        /// </summary>
        protected virtual void ReevaluateVisibility()
        {
            // Only acts while library visibility handling is on. The control is visible only when
            // the dynamics value is true and HasHiddenSecurity returns true for this control and
            // its owner form; a false dynamics value hides it no matter what the security check
            // returns.
            if (this.isLibraryVisibilityHandled)
                this.Visible = VisibleDynamicsValue == true &&
                    VisibilityBasedDynamicsHelper.HasHiddenSecurity(this, ((IOwnedControl)this).OwnerForm);
        }

        /// <summary>
        /// Disables the visible dynamics according to e.g. security settings.
        /// </summary>
        protected virtual void DisableVisibleDynamics()
        {
            // In design mode the flag stays set, so visibility handling keeps working there.
            if (!PeldevioDesignerProperties.IsInDesignMode)
                this.isLibraryVisibilityHandled = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the enabled dynamics is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled dynamics is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool EnabledDynamicsValue
        {
            get
            {
                return enabledDynamicsValue;
            }
            set
            {
                if (enabledDynamicsValue == value)
                    return;

                enabledDynamicsValue = value;

                ReevaluateEnabled();
            }
        }

        /// <summary>
        /// Re-evaluates enabled state of the control.
        /// </summary>
        protected virtual void ReevaluateEnabled()
        {
            // Same pattern as visibility: only while library enable handling is on, enabled only
            // when the dynamics value is true and HasDisabledSecurity returns true.
            if (this.isLibraryEnableHandled)
                this.Enabled = EnabledDynamicsValue == true &&
                    VisibilityBasedDynamicsHelper.HasDisabledSecurity(this, ((IOwnedControl)this).OwnerForm);
        }

        /// <summary>
        /// Disables the enabled dynamics.
        /// </summary>
        protected virtual void DisableEnabledDynamics()
        {
            // After this runs outside design mode, ReevaluateEnabled no longer changes Enabled.
            if (!PeldevioDesignerProperties.IsInDesignMode)
                this.isLibraryEnableHandled = false;
        }

        #region ISupportInitialize

        void ISupportInitialize.BeginInit()
        {
        }

        /// <summary>
        /// The Font is built here, after initialisation, from the font property values set by the
        /// constructor or the designer.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            SetFont();
        }

        #endregion

        void ISupportApplyResource.ApplyResources()
        {
            ApplyTranslations();
        }

        #region IVisibilityBasedDynamicsSupport members

        /// <summary>
        /// Blinking is not supported: the blink members report fixed values and ignore any value
        /// assigned to them.
        /// </summary>
        bool IVisibilityBasedDynamicsSupport.IsBlinkEnabled
        {
            get
            {
                return false;
            }

            set
            {
                return;
            }
        }

        int IVisibilityBasedDynamicsSupport.BlinkInterval
        {
            get
            {
                return 0;
            }

            set
            {
                return;
            }
        }

        bool IVisibilityBasedDynamicsSupport.BlinkDynamicsValue
        {
            get
            {
                return false;
            }

            set
            {
                return;
            }
        }

        bool IVisibilityBasedDynamicsSupport.VisibleDynamicsValue
        {
            get
            {
                return VisibleDynamicsValue;
            }

            set
            {
                VisibleDynamicsValue = value;
            }
        }

        void IVisibilityBasedDynamicsSupport.ReevaluateVisibility()
        {
            ReevaluateVisibility();
        }

        void IVisibilityBasedDynamicsSupport.DisableVisibleDynamics()
        {
            DisableVisibleDynamics();
        }

        #endregion


        #region IOwnedControl

        Peldevio.ApplicationFramework.Controls.Controls.Form IOwnedControl.OwnerForm
        {
            // The nearest Form up the parent chain, so an audit trail viewer inside a panel still
            // reports its form; null when there is none.
            get { return FormHelper.Instance.GetOwnerForm(this) as Peldevio.ApplicationFramework.Controls.Controls.Form; }
        }

        #endregion

        #region IEnabledBasedDynamicsSupport members

        void IEnabledBasedDynamicsSupport.ReevaluateEnabled()
        {
            ReevaluateEnabled();
        }

        void IEnabledBasedDynamicsSupport.DisableEnabledDynamics()
        {
            DisableEnabledDynamics();
        }

        /// <summary>
        /// Deactivation keeps the current data; nothing is released.
        /// </summary>
        void IHibernation.OnDeactivated()
        {
        }

        /// <summary>
        /// Reactivation binds the service's current log items again and updates the expected row
        /// count from them.
        /// </summary>
        void IHibernation.OnActivated()
        {
            PresentBuffer();
            KeepRecordsOfOldestAuditTrailEntries();
        }

        #endregion

        #region IFontObject

        string IFontObject.FontFamily
        {
            get
            {
                return FontFamily;
            }

            // Only an actual change rebuilds the Font from the current family, size, bold and
            // italic values.
            set
            {
                if (FontFamily != value)
                {
                    FontFamily = value;
                    this.Font = TextMeasurementHelper.GetFont(FontFamily, FontSizePixels, Bold, Italic, false);
                }
            }
        }

        /// <summary>
        /// Same as the family setter: a different size rebuilds the Font, an equal one is ignored.
        /// </summary>
        int IFontObject.FontSize
        {
            get { return FontSizePixels; }
            set
            {
                if (FontSizePixels != value)
                {
                    FontSizePixels = value;
                    this.Font = TextMeasurementHelper.GetFont(FontFamily, FontSizePixels, Bold, Italic, false);
                }
            }
        }

        string IFontObject.InitialFontFamily
        {
            get
            {
                return initialFontFamily;
            }

            // Assignments are ignored in design mode and otherwise only stored.
            set
            {
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    if (initialFontFamily != value)
                    {
                        initialFontFamily = value;
                    }
                }
            }
        }

        /// <summary>
        /// Like InitialFontFamily, this value is stored only outside design mode.
        /// </summary>
        int IFontObject.InitialFontSize
        {
            get
            {
                return initialFontSize;
            }

            set
            {
                if (!PeldevioDesignerProperties.IsInDesignMode && initialFontSize != value)
                {
                    initialFontSize = value;
                }
            }
        }

        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // The header click handler is unhooked before the grid is disposed, so the
                    // grid no longer holds a delegate to this control.
                    if (this.grid != null)
                    {
                        this.UnregisterFromEvents();
                        this.grid.Dispose();
                    }
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Creates the grid and sets its fixed appearance and behaviour inside SuspendLayout and
        /// ResumeLayout, then adds it as the control's only child.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuditTrailViewerCF));
            this.grid = new Resco.Controls.SmartGrid.SmartGrid();
            this.SuspendLayout();
            resources.ApplyResources(this.grid, "GridName");
            this.grid.BackgroundColor = System.Drawing.Color.White;
            this.grid.DelayLoad = true;
            this.grid.FullRowSelect = true;
            this.grid.HeaderVistaStyle = true;
            this.grid.Name = "GridName";
            this.grid.RowHeadersVisible = false;
            this.grid.ScrollHeight = 22;
            this.grid.ScrollWidth = 22;
            this.grid.SelectionVistaStyle = true;
            this.grid.TouchScrolling = true;
            resources.ApplyResources(this, "ControlResourceName");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.grid);
            this.Name = "ControlName";
            this.ResumeLayout(false);
        }

    }
}
