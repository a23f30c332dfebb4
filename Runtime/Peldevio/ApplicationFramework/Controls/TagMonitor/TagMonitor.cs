/*
 * A Windows Forms control that shows monitored tags in a grid and lets the user add one, delete
 * the selected one or clear them all, and edit a value by clicking its cell. The chosen tag names
 * are stored per control path through the tag monitor data service. After the handle is created,
 * the stored names are read back and matched against the global controller's valid tags to rebuild
 * the list. Each row is a TagMonitorItem in a BindingList, which a BindingSource feeds to the
 * grid. The appearance properties copy each brush's StartColor into the grid, the panel and the
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Lifecycle;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interfaces.TagMonitor;
using Peldevio.ApplicationFramework.Resources.Texts;
using Resco.Controls.SmartGrid;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
    public class TagMonitor : UserControl, IHibernation
    {
        /// <summary>
        /// Reached through Value on every storage call, so the service is first needed when
        /// CreateTagItems, AddTag, RemoveTag or RemoveAll runs, not at construction.
        /// </summary>
        private readonly ILazy<ITagMonitorDataServiceCF> tagMonitorTagStorageService;
        /// <summary>
        /// These names serve as grid DataMember values and as keys of the columns dictionary; an
        /// IColumnInfo's MappingName must equal one of them for that column to be shown.
        /// </summary>
        private const string columnNameAddress = "Address";
        private const string columnNameName = "Name";
        private const string columnNameText = "Text";
        /// <summary>
        /// The one list the grid shows: the constructor binds it to the binding source, and AddTag
        /// and RemoveTag keep it in step with the storage service.
        /// </summary>
        private readonly BindingList<TagMonitorItem> monitorList = new BindingList<TagMonitorItem>();

        /// <summary>
        /// Resolves both dependencies from the service container.
        /// </summary>
        public TagMonitor()
            : this(ServiceContainerCF.GetService<IOpcClientServiceCF>(), ServiceContainerCF.GetServiceLazy<ITagMonitorDataServiceCF>())
        {
        }

        public TagMonitor(IOpcClientServiceCF opcClientService, ILazy<ITagMonitorDataServiceCF> tagMonitorTagStorageService)
        {
            // Must run first, because every later line uses srt_mon or part_ButtonControl, which
            // it creates.
            InitializeComponent();
            this.globalController = opcClientService.GlobalController;
            this.tagMonitorTagStorageService = tagMonitorTagStorageService;
            // Only fills the column dictionary; the grid gets no columns until VisibleColumns is
            // set.
            InitializeTableColumns();
            this.part_ButtonControl.ButtonMargin = 5;
            // Scales the grid's current row height by 1.5 and truncates, so a height of 17 becomes
            // 25.
            this.srt_mon.RowHeight = (int)(1.5 * this.srt_mon.RowHeight);
            this.srt_mon.CellClick += new CellClickHandler(this.srt_mon_CellClick);
            this.monitorItemsBindingSource.DataSource = MonitorList;
            // Gives each appearance property a brush, so AddTag can read
            // ItemForegroundColor.StartColor and ItemBackgroundColor.StartColor without a null
            // check.
            GridBackground = new BrushCF(Color.Empty);
            ColumnHeaderBackground = new BrushCF(Color.Empty);
            ItemBackgroundColor = new BrushCF(Color.Empty);
            ItemForegroundColor = new BrushCF(Color.Empty);
            DeleteSelectedButtonIsVisible = true;
            AddButtonIsVisible = true;
            ClearButtonIsVisible = true;
            Background = new BrushCF(Color.Empty);
            Foreground = new BrushCF(Color.Empty);
            ButtonBackground = new BrushCF(Color.Empty);
        }

        /// <summary>
        /// Tags offered by the add dialog, loaded once and sorted by name; the list is cached in
        /// tags, so tags the controller gains later are not offered.
        /// </summary>
        private IEnumerable<IBasicTag> AllTags
        {
            get
            {
                return tags ??
                    (tags = globalController.GetAllTags<IBasicTag>(
                    TagsPredicate.ValidTags)
                        .OrderBy(tag => tag.Name)
                        .ToList());
            }
        }

        [PeldevioBrowsable(false)]
        public BindingList<TagMonitorItem> MonitorList
        {
            get { return this.monitorList; }
        }
        /// <summary>
        /// The equality guard skips a redundant repaint; only the brush's StartColor reaches the
        /// grid.
        /// </summary>
        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public BrushCF GridBackground
        {
            get { return this.gridBackground; }
            set 
            {
                if (this.gridBackground == value) return;
                this.gridBackground = value;
                this.srt_mon.BackgroundColor = value.StartColor;
                this.Invalidate();
            }
        }

        [Core.Component.Api.ComponentModel.PeldevioDefaultValue(true)]
        public bool ColumnHeadersVisible
        {
            get
            {
                return this.srt_mon.ColumnHeadersVisible;
            }
            set
            {
                this.srt_mon.ColumnHeadersVisible = value;
            }
        }
        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public BrushCF ColumnHeaderBackground
        {
            get { return this.columnHeaderBackground; }
            set
            {
                if (this.columnHeaderBackground == value) return;
                this.columnHeaderBackground = value;
                this.srt_mon.HeaderBackColor = value.StartColor;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Setting both BackColor and AlternatingBackColor gives every row one colour. AddTag
        /// copies StartColor into a new SolidBrush for each item it creates, and this setter does
        /// not touch items already in the list.
        /// </summary>
        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public BrushCF ItemBackgroundColor
        {
            get { return this.itemBackgroundColor; }
            set
            {
                if (this.itemBackgroundColor == value) return;
                this.itemBackgroundColor = value;
                this.srt_mon.BackColor = value.StartColor;
                this.srt_mon.AlternatingBackColor = value.StartColor;
                this.Invalidate();
            }
        }
        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public BrushCF ItemForegroundColor
        {
            get { return this.itemForegroundColor; }
            set
            {
                if (this.itemForegroundColor == value) return;
                this.itemForegroundColor = value;
                this.srt_mon.ForeColor = value.StartColor;
                this.srt_mon.AlternatingForeColor = value.StartColor;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Maps the button strip's DockStyle to an AnchorStyles value of the same name.
        /// </summary>
        [PeldevioDefaultValue(AnchorStyles.Right)]
        public AnchorStyles ButtonPosition
        {
            get
            {
                // Enum.Parse works only for dock values that AnchorStyles also names (Top, Bottom,
                // Left, Right, None); Fill has no match, so the parse throws.
                return
                    (AnchorStyles)
                    Enum.Parse(typeof(AnchorStyles), this.part_ButtonControl.Dock.ToString(), true);
            }
            set
            {
                if(this.ButtonPosition == value) return;
                switch (value)
                {
                    case AnchorStyles.Left:
                        this.part_ButtonControl.Dock = DockStyle.Left;
                        break;
                    case AnchorStyles.Right:
                        this.part_ButtonControl.Dock = DockStyle.Right;
                        break;
                    case AnchorStyles.Bottom:
                        this.part_ButtonControl.Dock = DockStyle.Bottom;
                        break;
                    case AnchorStyles.Top:
                        this.part_ButtonControl.Dock = DockStyle.Top;
                        break;
                    // Combined flags such as Top | Left, and None, fall back to docking on the
                    // right.
                    default:
                        this.part_ButtonControl.Dock = DockStyle.Right;
                        break;
                }
            }
        }

        [PeldevioDefaultValue("130")]
        public int ButtonWidth
        {
            get { return part_ButtonControl.ButtonWidth; }
            set { part_ButtonControl.ButtonWidth = value; }
        }

        [PeldevioDefaultValue("40")]
        public int ButtonHeight
        {
            get { return this.part_ButtonControl.ButtonHeight; }
            set { part_ButtonControl.ButtonHeight = value; }
        }

        /// <summary>
        /// Holds the last value set; the getter returns this field, not the button control's own
        /// state.
        /// </summary>
        private bool deleteSelectedButtonisvisible;

        [PeldevioDefaultValue(true)]
        public bool DeleteSelectedButtonIsVisible
        {
            get { return this.deleteSelectedButtonisvisible; }
            set
            {
                this.deleteSelectedButtonisvisible = value;
                this.part_ButtonControl.DeleteSelectedButtonIsVisible = value;
            }
        }

        private bool addbuttonisvisible;

        [PeldevioDefaultValue(true)]
        public bool AddButtonIsVisible
        {
            get { return this.addbuttonisvisible; }
            set
            {
                this.addbuttonisvisible = value;
                this.part_ButtonControl.AddButtonIsVisible = value;
            }
        }

        private bool clearbuttonisvisible;

        [PeldevioDefaultValue(true)]
        public bool ClearButtonIsVisible
        {
            get { return this.clearbuttonisvisible; }
            set
            {
                this.clearbuttonisvisible = value;
                this.part_ButtonControl.ClearButtonIsVisible = value;
            }
        }


        /// <summary>
        /// Applies to the panel behind the grid and to the button strip, but not to the individual
        /// buttons, which ButtonBackground colours.
        /// </summary>
        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public BrushCF Background
        {
            get { return this.backgroundColor; }
            set
            {
                if (this.backgroundColor == value) return;
                this.backgroundColor = value;
                this.panel1.BackColor = value.StartColor;
                this.part_ButtonControl.BackColor = value.StartColor;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Colours the header text and the button text; cell text is set by ItemForegroundColor.
        /// </summary>
        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public BrushCF Foreground
        {
            get { return this.foregroundColor; }
            set
            {
                if (this.foregroundColor == value) return;
                this.foregroundColor = value;
                this.part_ButtonControl.ForeColor = value.StartColor;
                this.srt_mon.HeaderForeColor = value.StartColor;
                this.part_ButtonControl.m_DeleteSelectedButton.ForeColor = value.StartColor;
                this.part_ButtonControl.m_AddButton.ForeColor = value.StartColor;
                this.part_ButtonControl.m_ClearButton.ForeColor = value.StartColor;
                this.Invalidate();
            }
        }
        [PeldevioDefaultValue(typeof(BrushCF), ";;None")]
        public BrushCF ButtonBackground
        {
            get { return this.buttonBackgroundColor; }
            set
            {
                if (this.buttonBackgroundColor == value) return;
                this.buttonBackgroundColor = value;
                this.part_ButtonControl.m_DeleteSelectedButton.BackColor = value.StartColor;
                this.part_ButtonControl.m_AddButton.BackColor = value.StartColor;
                this.part_ButtonControl.m_ClearButton.BackColor = value.StartColor;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Applies the same font to the buttons, the grid header and the grid cells.
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                this.part_ButtonControl.Font = value;
                this.srt_mon.HeaderFont = value;
                this.srt_mon.Font = value;
            }
        }

        /// <summary>
        /// Setting it rebuilds the grid's columns in array order; the getter returns the array as
        /// it was set.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public IColumnInfo[] VisibleColumns
        {
            get { return this.allShownColumns; }
            set
            {
                this.allShownColumns = value;
                InitializeTableColumns(value);
            }
        }

        /// <summary>
        /// BeginInvoke posts CreateTagItems to the message loop, so the tags load after handle
        /// creation finishes. The path GetCurrentControlPath works out at that point is cached for
        /// all later storage calls.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            BeginInvoke(new Action(CreateTagItems));
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each column name can be added only once.
        /// </summary>
        private void InitializeTableColumns()
        {
            this.columns = new Dictionary<string, Column>();
            AddColumn(TextsCF.Address, columnNameAddress);
            AddColumn(TextsCF.TagColumn, columnNameName);
            AddColumn(TextsCF.ValueColumn, columnNameText);
        }

        private void AddColumn(string headerText, string name)
        {
            columns.Add(name, new Column { HeaderText = headerText, DataMember = name, Alignment = Alignment.TopCenter, CustomizeCells = true });
        }

        /// <summary>
        /// Clears the grid, then adds one known column for each matching entry, in the order given,
        /// and skips unknown names. For [{Text, "Value", 80.7}, {"Foo"}] the grid gets one column
        /// headed "Value" with width 80. The same Column objects are reused, so each call rewrites
        /// their header text and width.
        /// </summary>
        private void InitializeTableColumns(IColumnInfo[] columns)
        {
            srt_mon.Columns.Clear();
            var sortedColumns = columns;
            for (var c = 0; c < sortedColumns.Length; c++)
            {
                Column key;

                var column = sortedColumns[c];
                // The parameter hides the field, so this.columns is the dictionary built by
                // InitializeTableColumns().
                if (!this.columns.TryGetValue(column.MappingName, out key)) continue;
                key.HeaderText = column.HeaderName;
                key.Width = (int)column.ColumnWidth;
                srt_mon.Columns.Add(key);
            }
        }

        /// <summary>
        /// Restores the stored tags. Stored names with no valid tag are skipped, and items are
        /// added in the controller's order, not the stored order.
        /// </summary>
        private void CreateTagItems()
        {
            var tagnames = tagMonitorTagStorageService.Value.GetTags(GetCurrentControlPath());

            // Queries the controller again rather than reading the cached AllTags.
            var tagItems = globalController.GetAllTags<IBasicTag>(TagsPredicate.ValidTags)
                .Where(tag => tagnames.Contains(tag.Name));

            foreach (var tag in tagItems)
            {
                // AddTag also sends each restored name back to the storage service.
                AddTag(tag);
            }
        }

        /// <summary>
        /// Skips a name already in the list. Then it activates the new item, stores its name and
        /// appends it, and the binding shows the new row. The Parent cast needs the control to sit
        /// directly in a Peldevio Form.
        /// </summary>
        private void AddTag(IBasicTag item)
        {
            // String.Equals is ordinal and case-sensitive, so "Tag1" and "tag1" count as different
            // tags.
            var tagMonitorItem = this.monitorList.FirstOrDefault(o => o.Name.Equals(item.Name));
            if (tagMonitorItem != null) return;

            var newTagMonitorItem = new TagMonitorItem(this, item, (Peldevio.ApplicationFramework.Controls.Controls.Form)base.Parent)
            {
                ForegroundBrush = new SolidBrush(ItemForegroundColor.StartColor),
                BackgroundBrush = new SolidBrush(ItemBackgroundColor.StartColor)
            };
            newTagMonitorItem.OnActivated();
            tagMonitorTagStorageService.Value.AddTag(GetCurrentControlPath(), newTagMonitorItem.Name);
            this.monitorList.Add(newTagMonitorItem);
        }

        /// <summary>
        /// Removes the name from storage, removes the row through the binding, then disposes the
        /// item.
        /// </summary>
        private void RemoveTag(TagMonitorItem tag)
        {
            tagMonitorTagStorageService.Value.RemoveTag(GetCurrentControlPath(), tag.Name);
            this.monitorList.Remove(tag);
            ((IDisposable)tag).Dispose();
        }

        /// <summary>
        /// Builds a dotted path from this control's Name through each ancestor's Name, stopping
        /// before the first MainFormCF. For example, a control named "TagMonitorControl" in
        /// "panelA" in "Screen1" gives "TagMonitorControl.panelA.Screen1". The first result is
        /// cached, so later renaming or reparenting does not change the storage key.
        /// </summary>
        private string GetCurrentControlPath()
        {
            if (path != null) return path;
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(Name);


            var parentControl = Parent;

            // Stops at the first MainFormCF ancestor or, if there is none, after the top-level
            // control.
            while (parentControl != null && parentControl is Peldevio.ApplicationFramework.Controls.Controls.MainFormCF == false)
            {
                stringBuilder.Append('.').Append(parentControl.Name);
                parentControl = parentControl.Parent;
            }
            path = stringBuilder.ToString();
            return path;
        }

        /// <summary>
        /// Only clicks on the value column start an edit. The row index is used as an index into
        /// the binding source list, so it relies on grid rows being in list order.
        /// </summary>
        private void srt_mon_CellClick(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.DataMember != columnNameText) return;

            ((TagMonitorItem)this.monitorItemsBindingSource.List[e.Cell.RowIndex]).EditValue(e.Cell);
        }

        private void OnDeleteSelectedButtonClick(object sender, EventArgs e)
        {
            // ActiveRowIndex is -1 when no row is selected.
            if ((this.srt_mon.ActiveRowIndex == -1)) return;
            var item = (TagMonitorItem)this.srt_mon.Rows[this.srt_mon.ActiveRowIndex].Data;
            RemoveTag(item);
        }

        /// <summary>
        /// The dialog gets the cached, name-sorted tag list and is disposed once it closes; only an
        /// OK result adds the selected tag, and AddTag ignores a duplicate.
        /// </summary>
        private void OnButtonAddClick(object sender, EventArgs e)
        {
            using (AddTagDialog addTagDialog = new AddTagDialog(AllTags))
            {
                if (addTagDialog.ShowDialog() == DialogResult.OK)
                {
                    AddTag(addTagDialog.SelectedTag);
                }
            }
        }

        private void OnButtonClrClick(object sender, EventArgs e)
        {
            RemoveAll();
        }

        /// <summary>
        /// Clears the path's stored names in one call, and RemoveTag then also removes each name
        /// from storage one at a time.
        /// </summary>
        private void RemoveAll()
        {
            tagMonitorTagStorageService.Value.RemoveTags(GetCurrentControlPath());
            // Works on an array copy, because RemoveTag removes items from monitorList, and
            // enumerating the BindingList while it changes would throw.
            var monitorItems = this.monitorList.ToArray();
            for (var c = 0; c < monitorItems.Length; c++)
            {
                var item = monitorItems[c];
                RemoveTag(item);
            }
        }

        /// <summary>
        /// Passes the IHibernation activation on to each monitored item.
        /// </summary>
        public void OnActivated()
        {
            foreach (var tagMonitorItem in monitorList)
            {
                tagMonitorItem.OnActivated();
            }
        }

        public void OnDeactivated()
        {
            foreach (var tagMonitorItem in monitorList)
            {
                tagMonitorItem.OnDeactivated();
            }
        }

        /// <summary>
        /// Detaches the cell-click handler and passes the item list to DisposeDisposable before
        /// disposing the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (srt_mon != null)
                    this.srt_mon.CellClick -= new CellClickHandler(this.srt_mon_CellClick);

                if (MonitorList != null)
                    MonitorList.DisposeDisposable();

                if (this.components != null)
                    this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer
        /// <summary>
        /// Layout: the grid fills the panel next to the button strip, whose placement comes from
        /// resources, and the panel fills the control. The add, delete-selected and clear click
        /// handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(TagMonitor));
            this.components = new global::System.ComponentModel.Container();
            this.panel1 = new global::System.Windows.Forms.Panel();
            this.monitorItemsBindingSource = new global::System.Windows.Forms.BindingSource();
            this.srt_mon = new global::Resco.Controls.SmartGrid.SmartGrid();
            this.part_ButtonControl = new global::Peldevio.ApplicationFramework.Controls.TagMonitor.ButtonControl();
            ((ISupportInitialize)this.monitorItemsBindingSource).BeginInit();
            ((ISupportInitialize)this.part_ButtonControl).BeginInit();
            this.SuspendLayout();
            //
            // grid
            //
            this.srt_mon.Name = "part_Table";
            this.srt_mon.AllowResize = true;
            this.srt_mon.ColumnHeaderHeight = 22;
            this.srt_mon.ColumnHeadersVisible = true;
            this.srt_mon.Dock = DockStyle.Fill;
            this.srt_mon.Location = new global::System.Drawing.Point(0, 0);
            this.srt_mon.Size = new global::System.Drawing.Size(144, 294);
            this.srt_mon.TabIndex = 3;
            this.srt_mon.DataSource = this.monitorItemsBindingSource;
            this.srt_mon.FullRowSelect = true;
            this.srt_mon.SelectionForeColor = Color.White;
            this.srt_mon.SelectionBackColor = Color.DodgerBlue;
            resources.ApplyResources(this.part_ButtonControl, "part_ButtonControl");
            // 
            // part_ButtonControl
            // 
            this.part_ButtonControl.Name = "part_ButtonControl";
            this.part_ButtonControl.m_DeleteSelectedButton.Click += new System.EventHandler(this.OnDeleteSelectedButtonClick);
            this.part_ButtonControl.m_AddButton.Click += new System.EventHandler(this.OnButtonAddClick);
            this.part_ButtonControl.m_ClearButton.Click += new System.EventHandler(this.OnButtonClrClick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.srt_mon);
            this.panel1.Controls.Add(this.part_ButtonControl);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "part_TableToolbar";
            this.panel1.Size = new System.Drawing.Size(240, 294);
            // 
            // TagMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.panel1);
            this.Name = "TagMonitorControl";
            this.ResumeLayout(false);
            ((ISupportInitialize)this.monitorItemsBindingSource).EndInit();
            ((ISupportInitialize)this.part_ButtonControl).EndInit();
            this.part_ButtonControl.ResumeLayout(false);
        }
        #endregion
        
        private Panel panel1;
        private ButtonControl part_ButtonControl;
        /// <summary>
        /// Taken from the OPC client service in the constructor; it is the source of all tags, for
        /// both the restore and the add dialog.
        /// </summary>
        private readonly IGlobalController globalController;
        private IColumnInfo[] allShownColumns;
        /// <summary>
        /// Column definitions keyed by column name, filled once in the constructor.
        /// </summary>
        private IDictionary<string, Column> columns;
        /// <summary>
        /// Cache behind AllTags; null until the first read.
        /// </summary>
        private IEnumerable<IBasicTag> tags;
        private IContainer components;

        #region smart grid
        private Resco.Controls.SmartGrid.SmartGrid srt_mon;
        private BindingSource monitorItemsBindingSource;

        private BrushCF gridBackground;
        private BrushCF columnHeaderBackground;
        private BrushCF itemBackgroundColor;
        private BrushCF itemForegroundColor;
        private BrushCF backgroundColor;
        private BrushCF foregroundColor;
        private BrushCF buttonBackgroundColor;
        /// <summary>
        /// Cache behind GetCurrentControlPath; null until the first call.
        /// </summary>
        private string path;
        #endregion
    }
}
