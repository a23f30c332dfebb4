/*
 * Shows a list of user tags in a data grid, with buttons to add a tag through a dialog, remove the
 * selected rows or clear them all. Which tags are shown is stored per owner key in a data service
 * that is resolved lazily, and the list is rebuilt from it each time the control is loaded.
 * Dependency properties control colours, header visibility and button layout, and their change
 * callbacks write straight to named elements such as m_DataGrid, m_ButtonStackPanel and the three
 * buttons. At construction the grid's columns are captured by SortMemberPath, so that
 * VisibleColumns can later rebuild the grid from those same column objects. Hibernation calls and
 * Dispose are passed on to the items in MonitorList.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Core.Controls.Api.Variations;
using Core.Controls.Api;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api.Lifecycle;
using ComponentModel = System.ComponentModel;
using Core.Api.ProjectTarget;
using Core.Controls.Api.Visualization;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Attributes;
using CoreComponentApi = Core.Component.Api;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interfaces.TagMonitor;
using Interfaces = Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
    [MappedCFType(typeof(TagMonitor))]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFProperty("IsEnabled", "Enabled")]
    [MappedCFProperty("FontSize", "FontSizePixels")]
    [MappedCFProperty("FontWeight", "Bold")]
    [MappedCFProperty("FontStyle", "Italic")]
    [MappedCFProperty("TextDecorations", "Underline")]
    [StrokeProperty("BorderBrush")]
    [MappedCFEvent("MouseEnter", "MouseEnter")]
    [MappedCFEvent("MouseLeave", "MouseLeave")]
    [MappedCFEvent("MouseUp", "MouseUp")]
    [MappedCFEvent("MouseDown", "MouseDown")]
    [ControlMetadata(typeof(TagMonitorFX), DefaultWidth = 400, DefaultHeight = 300, DisplayName = "TagMonitorObject", GroupName = "ObjectsGalleryGroupNameToolsForDebug", FontIconUniCodeCharacter = "\uEC79")]
    [HelpID("objects.html#tag-monitor-object")]
    [NoDefaultDataItem]
    [NonRotatable]
    [SupportsSaveVariation(false)]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TagMonitor.ButtonsViewModel, ControlsIde", SortOrder = 1)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TagMonitor.DisplaySettingsViewModel, ControlsIde", SortOrder = 2)]
    public partial class TagMonitorFX : UserControl, IHibernation, IDisposable, IFontInitialInfo
    {
        #region Static Fields

        /// <summary>
        /// Registered without metadata, so the default is null. The constructor gives each instance
        /// its own collection.
        /// </summary>
        public static readonly DependencyProperty MonitorListProperty = DependencyProperty.Register(
            "MonitorList", typeof(ObservableCollection<TagMonitorItemFX>), typeof(TagMonitorFX));

        public static readonly DependencyProperty GridBackgroundProperty = DependencyProperty.Register(
            "GridBackground", typeof(Brush), typeof(TagMonitorFX), new FrameworkPropertyMetadata(Brushes.White,
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The callback swaps the header style only when the value actually changes. Setting true,
        /// which is the default, does not invoke it.
        /// </summary>
        public static readonly DependencyProperty ColumnHeadersVisibleProperty = DependencyProperty.Register(
            "ColumnHeadersVisible",
            typeof(bool),
            typeof(TagMonitorFX),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnColumnHeadersVisibleChanged),
            null);

        public static readonly DependencyProperty ColumnHeaderBackgroundProperty = DependencyProperty.Register(
            "ColumnHeaderBackground", typeof(Brush), typeof(TagMonitorFX),
            new FrameworkPropertyMetadata(Brushes.LightGray, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ItemBackgroundColorProperty = DependencyProperty.Register(
            "ItemBackgroundColor", typeof(Brush), typeof(TagMonitorFX),
            new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ItemForegroundColorProperty = DependencyProperty.Register(
            "ItemForegroundColor", typeof(Brush), typeof(TagMonitorFX),
            new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ButtonBackgroundProperty = DependencyProperty.Register(
            "ButtonBackground", typeof(Brush), typeof(TagMonitorFX),
            new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(40, 40, 40)),
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The callback turns the enum into a DockPanel dock side and a matching stack orientation.
        /// It runs only when the value changes from its current one.
        /// </summary>
        public static readonly DependencyProperty ButtonPositionProperty = DependencyProperty.Register(
            "ButtonPosition", typeof(Position), typeof(TagMonitorFX),
            new FrameworkPropertyMetadata(Position.RIGHT, FrameworkPropertyMetadataOptions.AffectsRender,
            OnButtonPositionChanged));

        public static readonly DependencyProperty ButtonWidthProperty = DependencyProperty.Register(
            "ButtonWidth", typeof(double), typeof(TagMonitorFX),
            new FrameworkPropertyMetadata(double.Parse("130"), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ButtonHeightProperty = DependencyProperty.Register(
           "ButtonHeight", typeof(double), typeof(TagMonitorFX),
           new FrameworkPropertyMetadata(double.Parse("40"), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Like the other two button flags below, false maps to Visibility.Hidden rather than
        /// Collapsed. The button keeps its layout space in the stack panel.
        /// </summary>
        public static readonly DependencyProperty DeleteSelectedButtonIsVisibleProperty = DependencyProperty.Register(
            "DeleteSelectedButtonIsVisible",
            typeof(bool),
            typeof(TagMonitorFX),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnDeleteSelectedButtonVisibilityChanged),
            null);

        public static readonly DependencyProperty AddButtonIsVisibleProperty = DependencyProperty.Register(
            "AddButtonIsVisible",
            typeof(bool),
            typeof(TagMonitorFX),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnAddButtonVisibilityChanged),
            null);

        public static readonly DependencyProperty ClearButtonIsVisibleProperty = DependencyProperty.Register(
            "ClearButtonIsVisible",
            typeof(bool),
            typeof(TagMonitorFX),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnClearButtonVisibilityChanged),
            null);

        #endregion Static Fields

        #region Fields

        /// <summary>
        /// Owner key built on the first GetOwner call and reused after that. It is the key for
        /// every data service call.
        /// </summary>
        private string _taskPath;
        /// <summary>
        /// Backing cache for AvailableTags. It is filled on first access and never refreshed.
        /// </summary>
        private IEnumerable<IBasicTag> _availableTagsLazy;
        /// <summary>
        /// Resolved only when Value is first read, which happens in Loaded, the add and remove
        /// paths, and Clear.
        /// </summary>
        private readonly ILazy<ITagMonitorDataServiceCF> _tagMonitorDataService;
        /// <summary>
        /// Maps a column's SortMemberPath to the column instance taken from the grid at
        /// construction. VisibleColumns reuses these instances instead of creating new columns.
        /// </summary>
        private IDictionary<string, DataGridColumn> _columnMapping;
        private readonly IGlobalController _globalController;
        /// <summary>
        /// Together with _initialFontSize, this only backs the IFontInitialInfo properties. Nothing
        /// else in this class reads either field.
        /// </summary>
        private System.Windows.Media.FontFamily _initialFont;
        private double _initialFontSize;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The data service is resolved lazily, but the OPC client service is fetched at once,
        /// because the constructor needs its GlobalController immediately.
        /// </summary>
        public TagMonitorFX() : this(ServiceContainerCF.GetServiceLazy<ITagMonitorDataServiceCF>(), ServiceContainerCF.GetService<Interfaces.IOpcClientServiceCF>())
        {
        }

        /// <summary>
        /// opcClientService must not be null, because its GlobalController is read during
        /// construction.
        /// </summary>
        public TagMonitorFX(ILazy<ITagMonitorDataServiceCF> tagMonitorDataService, Interfaces.IOpcClientServiceCF opcClientService)
        {
            // Must come before FillColumnMapping, which reads the grid columns that
            // InitializeComponent creates.
            InitializeComponent();
            FillColumnMapping();
            FontFamily = ApplicationConstants.DefaultFontFamily;
            // Name is the first part of the owner key in GetOwner. Whatever Name holds at the
            // first GetOwner call stays in the key.
            Name = string.Empty;
            Background = new SolidColorBrush(Colors.White);

            MonitorList = new ObservableCollection<TagMonitorItemFX>();
            ColumnHeadersVisible = true;

            // ColumnHeadersVisible was just set to its default value, so
            // OnColumnHeadersVisibleChanged did not run. The normal header style is therefore set
            // here directly.
            m_DataGrid.ColumnHeaderStyle = Resources["ColumnHeaderStyleTagMonitor"] as Style;

            FontSize = 30;

            // These handlers pass the grid's edit lifecycle on to the row item: BeginEdit when
            // editing starts, then EndEdit or CancelEdit when it ends.
            m_DataGrid.BeginningEdit += TableDataGridBeginningEdit;
            m_DataGrid.CellEditEnding += TableDataGridCellEditEnding;
            Loaded += UserControlLoaded;

            _tagMonitorDataService = tagMonitorDataService;
            this._globalController = opcClientService.GlobalController;

            // Runs last, so it can override the ButtonBackground default for the tool target.
            CheckForToolProjectTarget();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The first read queries the user tags, sorts them by Name and copies them into a list.
        /// Later reads return that same snapshot, so tags created afterwards do not appear in the
        /// add dialog.
        /// </summary>
        private IEnumerable<IBasicTag> AvailableTags
        {
            get
            {
                return _availableTagsLazy ?? (_availableTagsLazy = this._globalController.GetAllTags<IBasicTag>(TagsPredicate.UserTags)
                    .OrderBy(t => t.Name).ToList());
            }
        }

        public ObservableCollection<TagMonitorItemFX> MonitorList
        {
            get { return (ObservableCollection<TagMonitorItemFX>)GetValue(MonitorListProperty); }
            set { SetValue(MonitorListProperty, value); }
        }

        [ComponentModel.DisplayName("Property_GridColor")]
        public Brush GridBackground
        {
            get { return (Brush)GetValue(GridBackgroundProperty); }
            set { SetValue(GridBackgroundProperty, value); }
        }

        [ComponentModel.DisplayName("Property_ColumnHeadersVisible")]
        [ComponentModel.DefaultValue(true)]
        public bool ColumnHeadersVisible
        {
            get { return (bool)GetValue(ColumnHeadersVisibleProperty); }
            set { SetValue(ColumnHeadersVisibleProperty, value); }
        }

        [ComponentModel.DisplayName("Property_ColumnHeaderBackgroundColor")]
        public Brush ColumnHeaderBackground
        {
            get { return (Brush)GetValue(ColumnHeaderBackgroundProperty); }
            set { SetValue(ColumnHeaderBackgroundProperty, value); }
        }

        [ComponentModel.DisplayName("Property_ItemBackgroundColor")]
        public Brush ItemBackgroundColor
        {
            get { return (Brush)GetValue(ItemBackgroundColorProperty); }
            set { SetValue(ItemBackgroundColorProperty, value); }
        }
        [ComponentModel.DisplayName("Property_ItemForegroundColor")]
        public Brush ItemForegroundColor
        {
            get { return (Brush)GetValue(ItemForegroundColorProperty); }
            set { SetValue(ItemForegroundColorProperty, value); }
        }

        [ComponentModel.Category("PropertyCategory_Buttons")]
        [ComponentModel.DisplayName("Property_ButtonPosition")]
        [ComponentModel.DefaultValue(Position.RIGHT)]
        public Position ButtonPosition
        {
            get { return (Position)GetValue(ButtonPositionProperty); }
            set { SetValue(ButtonPositionProperty, value); }
        }

        [ComponentModel.DisplayName("Property_ButtonWidth")]
        [ComponentModel.DefaultValue("130")]
        public double ButtonWidth
        {
            get { return (double)GetValue(ButtonWidthProperty); }
            set { SetValue(ButtonWidthProperty, value); }
        }

        [ComponentModel.DisplayName("Property_ButtonHeight")]
        [ComponentModel.DefaultValue("40")]
        public double ButtonHeight
        {
            get { return (double)GetValue(ButtonHeightProperty); }
            set { SetValue(ButtonHeightProperty, value); }
        }

        [ComponentModel.DisplayName("Property_ButtonColor")]
        public Brush ButtonBackground
        {
            get { return (Brush)GetValue(ButtonBackgroundProperty); }
            set { SetValue(ButtonBackgroundProperty, value); }
        }

        [ComponentModel.Category("PropertyCategory_Buttons")]
        [ComponentModel.DisplayName("Property_DeleteSelectedButtonIsVisible")]
        [ComponentModel.DefaultValue(true)]
        public bool DeleteSelectedButtonIsVisible
        {
            get { return (bool)GetValue(DeleteSelectedButtonIsVisibleProperty); }
            set { SetValue(DeleteSelectedButtonIsVisibleProperty, value); }
        }

        [ComponentModel.Category("PropertyCategory_Buttons")]
        [ComponentModel.DisplayName("Property_AddButtonIsVisible")]
        [ComponentModel.DefaultValue(true)]
        public bool AddButtonIsVisible
        {
            get { return (bool)GetValue(AddButtonIsVisibleProperty); }
            set { SetValue(AddButtonIsVisibleProperty, value); }
        }

        [ComponentModel.Category("PropertyCategory_Buttons")]
        [ComponentModel.DisplayName("Property_ClearButtonIsVisible")]
        [ComponentModel.DefaultValue(true)]
        public bool ClearButtonIsVisible
        {
            get { return (bool)GetValue(ClearButtonIsVisibleProperty); }
            set { SetValue(ClearButtonIsVisibleProperty, value); }
        }

        /// <summary>
        /// Hidden from the property grid and from serialization. It holds one entry per mapped
        /// column, filled by FillColumnMapping, and AddColumnInfoToAvailableColumns updates these
        /// entries in place.
        /// </summary>
        [ComponentModel.Browsable(false)]
        [CoreComponentApi.ComponentModel.PeldevioDesignerSerializationVisibility(
            CoreComponentApi.ComponentModel.PeldevioDesignerSerializationVisibility.Hidden)]
        public IColumnInfo[] AvailableColumns { get; set; }

        /// <summary>
        /// Updates only the first entry whose MappingName matches. The header is always copied, but
        /// the width only when it is not NaN. For example, ("Value", "Val", NaN) renames the entry
        /// and keeps its old width. An unknown name changes nothing.
        /// </summary>
        private void AddColumnInfoToAvailableColumns(string mappingName, string headerName, double columnWidth)
        {
            foreach (var info in AvailableColumns)
            {
                if (info.MappingName != mappingName) continue;

                info.HeaderName = headerName;
                if (double.IsNaN(columnWidth)) break;

                info.ColumnWidth = columnWidth;

                break;
            }
        }

        [ComponentModel.DisplayName("Property_VisibleColumns")]
        [Peldevio.ApplicationFramework.Attributes.PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.ViewerColumnsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.All)]
        public IColumnInfo[] VisibleColumns
        {
            // Builds one info per current grid column, in the grid's column order. Only
            // Width.Value is kept, so the DataGridLength unit type is not part of the result.
            get
            {
                var columnInfos = new IColumnInfo[m_DataGrid.Columns.Count];
                for (var i = 0; i < m_DataGrid.Columns.Count; ++i)
                {
                    var headerName = m_DataGrid.Columns[i].Header.ToString();
                    var mappingName = GetColumnSortMemberPath(m_DataGrid.Columns[i]);
                    var columnInfo = new Logic.AlarmColumnInfo(mappingName, headerName, m_DataGrid.Columns[i].Width.Value);
                    columnInfos[i] = columnInfo;
                }

                return columnInfos;
            }
            // Rebuilds the grid from the given infos in their order. Names missing from
            // _columnMapping are skipped silently. The header shown in the grid is translated,
            // while AvailableColumns receives the untranslated HeaderName.
            set
            {
                m_DataGrid.Columns.Clear();

                foreach (var info in value)
                {
                    _columnMapping.TryGetValue(info.MappingName, out var dataGridColumn);
                    if (dataGridColumn != null)
                    {
                        dataGridColumn.Header = info.HeaderName.GetTranslation();

                        // Converting from double produces a pixel-based width. A stored 120
                        // becomes a fixed 120-unit column.
                        dataGridColumn.Width = (DataGridLength)info.ColumnWidth;
                        m_DataGrid.Columns.Add(dataGridColumn);

                        AddColumnInfoToAvailableColumns(info.MappingName, info.HeaderName, info.ColumnWidth);
                    }
                }
            }
        }

        /// <summary>
        /// Called once, from the constructor. Columns without a SortMemberPath cannot be addressed
        /// by name and are left out. Two columns with the same path would make Dictionary.Add
        /// throw.
        /// </summary>
        private void FillColumnMapping()
        {
            _columnMapping = new Dictionary<string, DataGridColumn>();
            foreach (var tableDataGridColumn in m_DataGrid.Columns)
            {
                var propertyPath = GetColumnSortMemberPath(tableDataGridColumn);

                if (propertyPath == string.Empty) continue;

                _columnMapping.Add(propertyPath, tableDataGridColumn);
            }

            AvailableColumns = ConvertColumnMappingToIColumnInfo();
        }

        /// <summary>
        /// Both a null column and a null SortMemberPath become the empty string, which
        /// FillColumnMapping treats as "not mapped".
        /// </summary>
        private string GetColumnSortMemberPath(DataGridColumn column)
        {
            if (column == null) return string.Empty;

            var sortMemberPath = column.SortMemberPath;

            return sortMemberPath ?? string.Empty;
        }

        //Needed for initialization of the available columns
        private IColumnInfo[] ConvertColumnMappingToIColumnInfo()
        {
            // Every key comes from the dictionary itself, so TryGetValue always succeeds here.
            // Entries follow the dictionary's enumeration order, and each stores its header text
            // and the numeric part of its width.
            IColumnInfo[] columnInfos;
            IList<IColumnInfo> tempColumnInfos = new List<IColumnInfo>();

            foreach (var mappingName in _columnMapping.Keys)
                if (_columnMapping.TryGetValue(mappingName, out var dataGridColumn))
                {
                    var columnInfo = new Logic.AlarmColumnInfo(mappingName,
                        dataGridColumn.Header.ToString(),
                        dataGridColumn.Width.Value);
                    tempColumnInfos.Add(columnInfo);
                }

            // The array's runtime type is AlarmColumnInfo[]. Because of array covariance, storing
            // any other IColumnInfo type into AvailableColumns would throw.
            // AddColumnInfoToAvailableColumns only changes existing elements.
            columnInfos = new Logic.AlarmColumnInfo[tempColumnInfos.Count];
            tempColumnInfos.CopyTo(columnInfos, 0);

            return columnInfos;
        }

        #endregion Properties

        #region Methods

        private void CheckForToolProjectTarget()
        {
            // GetServiceSafe may return null. With no service or no current target, the
            // ButtonBackground default is kept.
            var targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
            if (targetService == null || targetService.CurrentTarget == null) return;

            if (targetService.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.Peldevio_Tool)
            {
                ButtonBackground = new SolidColorBrush(Colors.White);
            }
        }

        private static Visibility ConvertButtonVisibility(bool newValue)
        {
            return newValue
                ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Any value outside the four named cases falls back to Dock.Right, the same side as the
        /// property default.
        /// </summary>
        private static Dock ConvertPositionToDock(Position position)
        {
            switch (position)
            {
                case Position.LEFT:
                    return Dock.Left;

                case Position.BOTTOM:
                    return Dock.Bottom;

                case Position.TOP:
                    return Dock.Top;

                case Position.RIGHT:
                    return Dock.Right;

                default:
                    return Dock.Right;
            }
        }

        /// <summary>
        /// Loaded can fire again each time the control re-enters the visual tree.
        /// AddTagItemToMonitor skips names already listed, so restored tags are not duplicated.
        /// </summary>
        private void UserControlLoaded(object sender, EventArgs e)
        {
            if (PeldevioDesignerProperties.IsInDesignMode) return;

            // Gets the tag names stored for this owner. Stored names that no longer match a user
            // tag are simply not shown.
            var addedtags = _tagMonitorDataService.Value.GetTags(GetOwner());

            // Tags are added in the order GetAllTags returns them, not in the order their names
            // were stored.
            foreach (var tag in _globalController.GetAllTags<IBasicTag>(TagsPredicate.UserTags).Where(t => addedtags.Contains(t.Name)))
            {
                AddTagItemToMonitor(tag);
            }
        }

        /// <summary>
        /// Builds the key as Name, or as Name + "." + the ScreenWindow's ToString() when the
        /// control sits under a ScreenWindow. For example, Name "Monitor1" on a window whose text
        /// is "Main" gives "Monitor1.Main". If the first call happens with no ScreenWindow
        /// ancestor, the cached key is just the Name.
        /// </summary>
        private string GetOwner()
        {
            if (_taskPath == null)
            {
                var stringBuilder = new StringBuilder();
                stringBuilder.Append(this.Name);

                // The control may be placed on a screen (ScreenWindow) or stand on its own
                var screenWindow = this.FindVisualAncestor<ScreenWindow>();
                if (screenWindow != null)
                    stringBuilder.Append('.').Append(screenWindow);

                _taskPath = stringBuilder.ToString();
            }

            return _taskPath;
        }

        private void AddTagItemToMonitor(IBasicTag tag)
        {
            // Tags are unique by Name. Adding a name already in the list does nothing, and nothing
            // is written to the service.
            if ((from t in MonitorList where t.Name.Equals(tag.Name) select t).FirstOrDefault() == null)
            {
                // The WPF brushes are converted and only their StartColor is used for the item's
                // System.Drawing brushes. Colours are fixed when the item is added, so later
                // changes to ItemBackgroundColor or ItemForegroundColor leave existing rows
                // unchanged.
                var tagProvider = BrushConverterHelper.ConvertToBrushCF(ItemBackgroundColor);
                var tagForeground = BrushConverterHelper.ConvertToBrushCF(ItemForegroundColor);

                TagMonitorItemFX tmpTag = new TagMonitorItemFX(tag)
                {
                    BackgroundBrush = new System.Drawing.SolidBrush(tagProvider.StartColor),
                    ForegroundBrush = new System.Drawing.SolidBrush(tagForeground.StartColor)
                };
                // The item is activated before it is added to the list, so OnActivated and
                // OnDeactivated later reach it through MonitorList.
                tmpTag.OnActivated();

                MonitorList.Add(tmpTag);

                // Storing the name lets the next Loaded restore this tag for the same owner key.
                _tagMonitorDataService.Value.AddTag(GetOwner(), tmpTag.Name);
            }
        }

        private void RemoveTagFromList(TagMonitorItemFX tagToRemove)
        {
            // The name is removed from the service first, then the row is removed, and the item is
            // deactivated only after it has left the list.
            _tagMonitorDataService.Value.RemoveTag(GetOwner(), tagToRemove.Name);

            MonitorList.Remove(tagToRemove);
            tagToRemove.OnDeactivated();
        }

        private void TableDataGridBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // The row item must be a TagMonitorItemFX. Any other item type makes this cast throw.
            var numericEntry = (TagMonitorItemFX)e.Row.Item;
            // The editor gets the screen position of the grid's origin, converted from grid
            // coordinates with PointToScreen.
            numericEntry.Position = ((DataGrid)sender).PointToScreen(new Point(0, 0));
            // Position is set before BeginEdit, so the editor can place itself at the grid's
            // top-left corner in screen coordinates.
            numericEntry.BeginEdit();
        }

        private void TableDataGridCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            TagMonitorItemFX numericMonitorItem = (TagMonitorItemFX)e.Row.Item;
            var editAction = e.EditAction;
            // DataGridEditAction has only Cancel and Commit, so every edit ends in either EndEdit
            // or CancelEdit.
            if (editAction != DataGridEditAction.Cancel)
            {
                if (editAction == DataGridEditAction.Commit)
                {
                    numericMonitorItem.EndEdit();
                }
            }
            else
            {
                numericMonitorItem.CancelEdit();
            }
        }

        private void DeleteSelectedButtonClick(object sender, RoutedEventArgs e)
        {
            // The selection is copied first, because removing rows from MonitorList changes
            // SelectedItems while the loop would still be enumerating it.
            foreach (var selectedTag in m_DataGrid.SelectedItems.Cast<TagMonitorItemFX>().ToArray())
            {
                RemoveTagFromList(selectedTag);
            }
        }

        private void AddButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog is a Windows Forms dialog, shown modally and disposed by the using block.
            // Only an OK result adds the selected tag, and duplicates are ignored downstream.
            using (AddTagDialog addTagDialog = new AddTagDialog(AvailableTags))
            {
                if (addTagDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    AddTagItemToMonitor(addTagDialog.SelectedTag);
                }
            }
        }
        private void ClearButtonClick(object sender, RoutedEventArgs e)
        {
            // All names for the owner are removed at once. RemoveTagFromList then also calls
            // RemoveTag for each name.
            _tagMonitorDataService.Value.RemoveTags(GetOwner());

            // A snapshot is taken because RemoveTagFromList removes entries from MonitorList
            // during the loop.
            var elementsToRemove = MonitorList.ToArray();

            for (var i = 0; i < elementsToRemove.Length; ++i)
            {
                var tagMonitorItem = elementsToRemove[i];
                RemoveTagFromList(tagMonitorItem);
            }
        }

        #endregion Methods

        #region Events Handlers

        /// <summary>
        /// A missing resource gives a null style through the as cast, which leaves the grid with
        /// its default header style.
        /// </summary>
        private static void OnColumnHeadersVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TagMonitorFX tableControl = (TagMonitorFX)d;
            if (!tableControl.ColumnHeadersVisible)
            {
                tableControl.m_DataGrid.ColumnHeaderStyle =
                    tableControl.Resources["ColumnHeaderStyleGone"] as Style;
            }
            else
            {
                tableControl.m_DataGrid.ColumnHeaderStyle =
                    tableControl.Resources["ColumnHeaderStyleTagMonitor"] as Style;
            }
        }

        private static void OnButtonPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tableControl = (TagMonitorFX)d;

            Dock dock = ConvertPositionToDock(((Position)e.NewValue));

            // Top and Bottom lay the buttons out in a row, while Left and Right stack them in a
            // column. The dock side is applied in every case.
            if (dock == Dock.Top || dock == Dock.Bottom)
            {
                tableControl.m_ButtonStackPanel.Orientation = Orientation.Horizontal;
            }
            else if (dock == Dock.Left || dock == Dock.Right)
            {
                tableControl.m_ButtonStackPanel.Orientation = Orientation.Vertical;
            }

            DockPanel.SetDock(tableControl.m_ButtonStackPanel, dock);
        }

        private static void OnDeleteSelectedButtonVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tableControl = (TagMonitorFX)d;
            // This and the two similar callbacks below only update the matching button's
            // Visibility, through ConvertButtonVisibility.
            tableControl.m_DeleteSelectedButton.Visibility = (ConvertButtonVisibility((bool)e.NewValue));
        }

        private static void OnAddButtonVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tableControl = (TagMonitorFX)d;
            tableControl.m_AddButton.Visibility = (ConvertButtonVisibility((bool)e.NewValue));
        }

        private static void OnClearButtonVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tableControl = (TagMonitorFX)d;
            tableControl.m_ClearButton.Visibility = (ConvertButtonVisibility((bool)e.NewValue));
        }

        #endregion Events Handlers

        #region IHibernation
        /// <summary>
        /// Passes activation to each listed item. The list and the service entries are left
        /// unchanged.
        /// </summary>
        public void OnActivated()
        {
            foreach (var tag in MonitorList)
            {
                tag.OnActivated();
            }
        }

        /// <summary>
        /// Passes deactivation to each item. The rows stay in place for the next OnActivated.
        /// </summary>
        public void OnDeactivated()
        {
            foreach (var tag in MonitorList)
            {
                tag.OnDeactivated();
            }
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Nothing is removed from the data service here, so a new control with the same owner key
        /// restores these tags when it loads.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                MonitorList.DisposeDisposable();                
            }
        }

        #endregion

        #region IFontInitialInfo

        /// <summary>
        /// Explicit interface implementation. Setting these values stores them only, and does not
        /// change FontFamily or FontSize.
        /// </summary>
        System.Windows.Media.FontFamily IFontInitialInfo.InitialFont
        {
            get
            {
                return _initialFont;
            }
            set
            {
                _initialFont = value;
            }
        }

        double IFontInitialInfo.InitialFontSize
        {
            get
            {
                return _initialFontSize;
            }
            set
            {
                _initialFontSize = value;
            }
        }

        #endregion IFontInitialInfo
    }
}
