/*
 * Shows the audit trail log items from an IAuditTrailService in a grid-based list view. Clicking
 * the time stamp column header flips the sort direction, which is kept on the service. When a
 * service is found at construction, the control loads and sorts the items, hooks header clicks and
 * resizing, and indexes every XAML column by its binding path before removing the columns that are
 * hidden by default. The VisibleColumns setter rebuilds the grid from that index. Translate reads
 * headers from the last value assigned through the setter, and reactivation reloads the items.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Attributes;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Lifecycle;
using Core.Controls.Api.Mappings;
using Core.Controls.Api.Variations;
using Core.Controls.Api.Visualization;

namespace Peldevio.ApplicationFramework.Controls.AuditTrail
{
    [HelpID("objects.html#audit-trail-viewer-object")]
    [ControlMetadata(typeof(AuditTrailViewer),
        DefaultWidth = 800, DefaultHeight = 550,
        DisplayName = "AuditTrailViewerObject",
        GroupName = "ObjectsGalleryGroupNameHmiControls",
        FontIconUniCodeCharacter = "\xE473",
        Priority = 43, IsKeyPanelType = true)]
    [MappedCFType(typeof(AuditTrailViewerCF))]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFProperty("IsEnabled", "Enabled")]
    [MappedCFProperty("FontSize", "FontSizePixels")]
    [MappedCFProperty("FontWeight", "Bold")]
    [MappedCFProperty("FontStyle", "Italic")]
    [NoDefaultDataItem]
    [NonRotatable]
    [SupportsSaveVariation(false)]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AuditTrailViewer.ColumnsViewModel, ControlsIde")]
    public partial class AuditTrailViewer : UserControl, IHibernation, ISupportApplyResource, IFontInitialInfo
    {
        /// <summary>
        /// The default is light gray, and AffectsRender makes WPF re-render the control when the
        /// brush changes.
        /// </summary>
        public static readonly DependencyProperty ColumnHeaderBackgroundColorProperty = DependencyProperty.Register(
            "ColumnHeaderBackgroundColor", typeof (Brush), typeof (AuditTrailViewer),
            new FrameworkPropertyMetadata(Brushes.LightGray,
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Maps each XAML column's binding path to its column object. It is filled before the
        /// non-default columns are removed, so hidden columns can still be re-added by the
        /// VisibleColumns setter.
        /// </summary>
        private IDictionary<string, GridViewColumn> columns;

        /// <summary>
        /// Holds one info per indexed column; ReflectColumnInfoMapping changes the header and width
        /// of these entries in place.
        /// </summary>
        private IColumnInfo[] availableColumns;
        private IAuditTrailService service;
        /// <summary>
        /// Holds the last value given to the VisibleColumns setter and is read by Translate; the
        /// VisibleColumns getter does not return it.
        /// </summary>
        private IColumnInfo[] visibleColumns;
        private bool vistaStyle;
        private FontFamily initialFont;
        private double initialFontSize;

        /// <summary>
        /// If no audit trail service can be resolved, no items are shown and header sorting, width
        /// adjustment and the column index are not set up.
        /// </summary>
        public AuditTrailViewer()
        {
            InitializeComponent();
            VistaStyle = true;
            // Data is loaded before the handlers are wired because SortOnTimeStamp needs an
            // ItemsSource to get a view from.
            if (Service != null)
            {
                RefreshDataSource();
                InitializeEventHandlers();
            }
        }

        private void RefreshDataSource()
        {
            // The result is used only if it really is a List<IAuditStorableItem>; any other result
            // leaves the previous ItemsSource in place. Sorting is applied again because a new
            // list gets a fresh default view with no sort descriptions.
            var logItems = Service.GetLogItems() as List<IAuditStorableItem>;
            if (logItems != null)
            {
                m_ListView.ItemsSource = logItems;
                SortOnTimeStamp();
            }
        }

        [DisplayName("Property_ColumnHeaderBackgroundColor")]
        public Brush ColumnHeaderBackgroundColor
        {
            get { return (Brush)GetValue(ColumnHeaderBackgroundColorProperty); }
            set { SetValue(ColumnHeaderBackgroundColorProperty, value); }
        }

        [DisplayName("Property_VistaStyle")]
        public bool VistaStyle
        {
            get { return vistaStyle; }
            set { vistaStyle = value; }
        }

        void OnAuditTrailViewerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Width adjustment runs only for width changes, only at run time and only after the
            // control is loaded.
            if (e.WidthChanged)
            {
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    if (IsLoaded)
                    {
                        AdjustColumnWidth();
                    }
                }
            }
        }

        void InitializeEventHandlers()
        {
            Background = new SolidColorBrush(Colors.White);
            // GridViewColumnHeader is a ButtonBase, so header clicks bubble up to the list view as
            // Click events and reach this one handler.
            m_ListView.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(HeaderClickEvent));
            PopulateColumnsDictionary();
            SizeChanged += OnAuditTrailViewerSizeChanged;
        }

        void HeaderClickEvent(object sender, RoutedEventArgs e)
        {
            var header = e.OriginalSource as GridViewColumnHeader;
            if (header == null)
            {
                return;
            }
            // Only the time stamp column header changes the sort; clicks on other headers are
            // ignored.
            if (header.Column != m_TimeStampColumn)
            {
                return;
            }
            ToggleSortOrder();
        }

        void ToggleSortOrder()
        {
            // An unset flag counts as false, so the first click sets oldest-first to true.
            Service.SortOnOldestTimeStampFirst = !Service.SortOnOldestTimeStampFirst.GetValueOrDefault();
            SortOnTimeStamp();
        }

        void SortOnTimeStamp()
        {
            // GetDefaultView returns null when ItemsSource is null, for example before any items
            // have loaded.
            var view = CollectionViewSource.GetDefaultView(m_ListView.ItemsSource);
            if (view == null)
            {
                return;
            }
            view.SortDescriptions.Clear();
            // Newest first is the default; the direction becomes ascending only when the service
            // flag is set and is true. Both null and false keep newest first.
            SortDescription sortDescription = new SortDescription("TimeStamp", ListSortDirection.Descending);
            bool? sortOldestFirst = Service.SortOnOldestTimeStampFirst;
            if (sortOldestFirst.HasValue)
            {
                sortOldestFirst = Service.SortOnOldestTimeStampFirst;
                if (sortOldestFirst.Value)
                {
                    sortDescription.Direction = ListSortDirection.Ascending;
                }
            }
            view.SortDescriptions.Add(sortDescription);
        }

        /// <summary>
        /// Gives the message column the remaining width: Width minus 17 minus the width of every
        /// other visible column. For example, Width 800 with the other columns at 150, 120, 120 and
        /// 100 gives 800 - 17 - 490 = 293.
        /// </summary>
        void AdjustColumnWidth()
        {
            // Width is NaN when no explicit width has been set, and no remaining width can be
            // worked out from it.
            if (double.IsNaN(Width))
            {
                return;
            }
            double extraWidth = Width - 17;
            double availableWidth = 0;
            int i = 0;
            IColumnInfo[] visible = VisibleColumns;
            while (i < visible.Length)
            {
                var column = visible[i];
                // The message column is identified by its current header text. VisibleColumns
                // builds its infos from the live headers, so a translated header still matches.
                if (column.HeaderName == m_MessageColumn.Header.ToString())
                    availableWidth = column.ColumnWidth;
                else
                    extraWidth = extraWidth - column.ColumnWidth;
                i++;
            }
            // Nothing changes when the message column is not shown, has a width of zero or less,
            // or the other columns already fill the width.
            if ((availableWidth <= 0 || extraWidth <= 0))
            {
                return;
            }
            m_MessageColumn.Width = extraWidth;
        }

        /// <summary>
        /// Columns without a DisplayMemberBinding, such as columns that use a cell template, get an
        /// empty name and are left out of the index and the infos.
        /// </summary>
        private string GetMappingNameFrom(GridViewColumn column)
        {
            if (column == null)
                return string.Empty;

            var columnBinding = column.DisplayMemberBinding as Binding;

            if (columnBinding == null)
                return string.Empty;

            return columnBinding.Path.Path;
        }

        void PopulateColumnsDictionary()
        {
            columns = new Dictionary<string, GridViewColumn>();

            foreach (var column in m_GridView.Columns)
            {
                var id = GetMappingNameFrom(column);
                // Dictionary.Add throws if two columns share a binding path.
                if (id != string.Empty)
                    columns.Add(id, column);
            }

            AvailableColumns = CreateColumnInfos();

            RemoveNonDefaultColumns();
        }

        private void RemoveNonDefaultColumns()
        {
            // The loop runs backwards so that RemoveAt does not shift the indexes still to be
            // visited. Only DefaultVisibleGridViewColumn instances can be removed; plain columns
            // always stay.
            for (int i = m_GridView.Columns.Count - 1; i >= 0; i--)
            {
                var gridViewColumn = m_GridView.Columns[i] as DefaultVisibleGridViewColumn;
                if (gridViewColumn != null)
                    if (!gridViewColumn.IsVisibleByDefault)
                        m_GridView.Columns.RemoveAt(i);
            }
        }

        /// <summary>
        /// The infos follow the dictionary's enumeration order. A column width may be NaN when the
        /// column is auto-sized.
        /// </summary>
        private IColumnInfo[] CreateColumnInfos()
        {
            List<IColumnInfo> infoList = new List<IColumnInfo>();

            foreach (GridViewColumn column in columns.Values)
            {
                var mappingName = GetMappingNameFrom(column);
                if (mappingName != string.Empty)
                {
                    var info = new AlarmColumnInfo(mappingName, column.Header.ToString(), column.Width);
                    infoList.Add(info);
                }
            }

            // The array is created as AlarmColumnInfo[] and exposed as IColumnInfo[], so storing
            // any other IColumnInfo type in it would throw ArrayTypeMismatchException.
            IColumnInfo[] visibleColumnInfos = new AlarmColumnInfo[infoList.Count];
            infoList.CopyTo(visibleColumnInfos);

            return visibleColumnInfos;

        }
        /// <summary>
        /// Passing NaN updates only the header name and keeps the stored width.
        /// </summary>
        void ReflectColumnInfoMapping(string columnMappingName, string columnHeaderName)
        {
            ReflectColumnInfoMapping(columnMappingName, columnHeaderName, double.NaN);
        }

        /// <summary>
        /// Updates only the first available info whose mapping name matches. The width is written
        /// unless it is NaN, and unmatched names change nothing.
        /// </summary>
        void ReflectColumnInfoMapping(string columnMappingName, string columnHeaderName, double columnWidth)
        {
            IColumnInfo[] availableColumns = AvailableColumns;
            for (int i = 0; i < availableColumns.Length; i++)
            {
                IColumnInfo columnInfo = availableColumns[i];
                if (columnInfo.MappingName == columnMappingName)
                {
                    columnInfo.HeaderName = columnHeaderName;
                    if (!double.IsNaN(columnWidth))
                    {
                        columnInfo.ColumnWidth = columnWidth;
                        return;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The service is looked up on first access and cached. A null result is not cached, so the
        /// lookup is tried again on the next access.
        /// </summary>
        private IAuditTrailService Service
        {
            get
            {
                if (service == null)
                {
                    service = ServiceContainerCF.GetService<IAuditTrailService>();
                }
                return service;
            }
        }


        [Browsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public IColumnInfo[] AvailableColumns
        {
            get
            {
                return availableColumns;
            }
            set
            {
                availableColumns = value;
            }
        }

        [DisplayName("Property_VisibleColumns")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.ViewerColumnsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public IColumnInfo[] VisibleColumns
        {
            // Builds new infos from the columns shown right now, in display order, so widths and
            // order that were changed in the grid are reflected.
            get
            {
                AlarmColumnInfo columnInfo;

                IColumnInfo[] gridViewColumns = new IColumnInfo[m_GridView.Columns.Count];

                for (int i = 0; i < m_GridView.Columns.Count; i++)
                {
                    string headerName = m_GridView.Columns[i].Header.ToString();

                    var mappingName = GetMappingNameFrom(m_GridView.Columns[i]);
                    var columnWidth = m_GridView.Columns[i].Width;
                    columnInfo = new AlarmColumnInfo(mappingName, headerName, columnWidth);

                    gridViewColumns[i] = columnInfo;
                }

                return gridViewColumns;
            }
            // Clears the grid and re-adds the indexed columns in the given order, silently
            // skipping mapping names that are not in the index. The header shows the translation,
            // while AvailableColumns keeps the untranslated name and the unclamped width.
            set
            {
                visibleColumns = value;
                m_GridView.Columns.Clear();

                foreach (var columnInfo in value)
                {
                    columns.TryGetValue(columnInfo.MappingName, out var column);
                    if (column != null)
                    {
                        column.Width = CheckLimit(columnInfo.ColumnWidth);
                        column.Header = MultiLanguageCFExtension.GetTranslation(columnInfo.HeaderName);
                        m_GridView.Columns.Add(column);
                        ReflectColumnInfoMapping(columnInfo.MappingName, columnInfo.HeaderName, columnInfo.ColumnWidth);
                    }
                }
            }
        }

        /// <summary>
        /// Negative widths become 0 and widths from 0 up to 28 are raised to 28: -5 gives 0, 10
        /// gives 28 and 120 stays 120. NaN fails both comparisons and passes through, which leaves
        /// the column auto-sized.
        /// </summary>
        double CheckLimit(double w)
        {
            if(w < 0)
            {
                return 0;
            }
            else if(w < 28)
            {
                return 28;
            }
            return w;
        }

        /// <summary>
        /// Re-translates each shown column from the stored untranslated header name and writes the
        /// translated text back into the matching AvailableColumns entry.
        /// </summary>
        void Translate()
        {
            foreach (var column in m_GridView.Columns)
            {
                var mappingName = GetMappingNameFrom(column);
                var info = visibleColumns.FirstOrDefault(i => i.MappingName == mappingName);

                if (info != null)
                {
                    string translation = MultiLanguageCFExtension.GetTranslation(info.HeaderName);

                    column.Header = translation;
                    ReflectColumnInfoMapping(mappingName, translation);
                }
            }
        }

        /// <summary>
        /// These text properties always read as an empty string and discard any assigned value.
        /// They are hidden from browsing and designer serialization.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [PeldevioLocalizable(false)]
        public string MessageColumnText
        {
            get { return string.Empty; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [PeldevioLocalizable(false)]
        public string ValueBeforeColumnText
        {
            get { return string.Empty; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [PeldevioLocalizable(false)]
        public string ValueAfterColumnText
        {
            get { return string.Empty; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [PeldevioLocalizable(false)]
        public string TimeStampColumnText
        {
            get { return string.Empty; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [PeldevioLocalizable(false)]
        public string UserNameColumnText
        {
            get { return string.Empty; }
            set { }
        }


        /// <summary>
        /// Resource application, for example after a language change, re-translates the column
        /// headers.
        /// </summary>
        void ISupportApplyResource.ApplyResources()
        {
            Translate();
        }

        FontFamily IFontInitialInfo.InitialFont
        {
            get
            {
                return initialFont;
            }

            set
            {
                initialFont = value;
            }
        }

        double IFontInitialInfo.InitialFontSize
        {
            get
            {
                return initialFontSize;
            }

            set
            {
                initialFontSize = value;
            }
        }

        void IHibernation.OnDeactivated()
        {
        }

        /// <summary>
        /// Each activation reloads the items from the service and sorts them again; deactivation
        /// does nothing.
        /// </summary>
        void IHibernation.OnActivated()
        {
            RefreshDataSource();
        }
    }

}
