/*
 * Builds the designer page where OPC client tags are edited in a DevExpress banded grid. The
 * constructor stores lazily resolved services, hooks grid events for pasting, editor validation,
 * cell styling, custom drawing and unbound column data, then runs a fixed series of initialization
 * calls. After that it builds the Add and Delete popup menu items and connects the designer view's
 * toolbar events. Services that are not injected are fetched from ServiceContainerCF on first use
 * and cached in fields. A static constructor fills the index register lists that every instance
 * shares.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using Peldevio.ApplicationFramework.Common.Features.DesignerItemBase;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Controls.Grid.Editors;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcUa;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using Peldevio.ApplicationFramework.Tools.SystemTag.Features;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TagsControl : MultiControllersDesignerPageControl 
    {
        /// <summary>
        /// Adds D0 to D7 in order, giving IndexRegisterInfos eight entries. The static field
        /// initializer for IndexRegisterInfos runs before this body even though it is declared
        /// further down, so the list already exists here.
        /// </summary>
        static TagsControl()
        {
            IndexRegisterInfos.Add(new IndexRegisterInfo(IndexRegisters.D0));
            IndexRegisterInfos.Add(new IndexRegisterInfo(IndexRegisters.D1));
            IndexRegisterInfos.Add(new IndexRegisterInfo(IndexRegisters.D2));
            IndexRegisterInfos.Add(new IndexRegisterInfo(IndexRegisters.D3));
            IndexRegisterInfos.Add(new IndexRegisterInfo(IndexRegisters.D4));
            IndexRegisterInfos.Add(new IndexRegisterInfo(IndexRegisters.D5));
            IndexRegisterInfos.Add(new IndexRegisterInfo(IndexRegisters.D6));
            IndexRegisterInfos.Add(new IndexRegisterInfo(IndexRegisters.D7));
            // Copies the list so that inserting the "not used" entry leaves IndexRegisterInfos
            // untouched. The copy ends with nine entries, with the "not used" entry at index 0.
            IndexRegisterInfosWithNone = new List<IndexRegisterInfo>(IndexRegisterInfos);
            IndexRegisterInfosWithNone.Insert(0, new IndexRegisterInfo(TextsIde.AnOpcTagIsNotOrSometimesNotUsedAsIndexRegister));
        }

        #region Constructor

        /// <summary>
        /// All services arrive wrapped in ILazy, so each one is resolved on the first access to
        /// Value, not while the control is being built. The feature security service is the
        /// exception: it is read at once by ShowTagPublicColumn and when deciding whether the
        /// system tag button is visible.
        /// </summary>
        public TagsControl(
            ILazy<IProtectableItemServiceIde> protectableItemService,
            ILazy<IPollGroupServiceIde> pollGroupServiceIde,
            ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
            ILazy<IOpcUaServerServiceIde> opcUaServerServiceIde,
            ILazy<IOpcUaBrowseNameResolver> opcUaBrowseNameResolver,
            ILazy<IProjectItemFinder> projectItemFinder,
            ILazy<IProjectManager> projectManager,
            ILazy<IMessageBoxServiceIde> messageBoxService)
        {
            // Must run first, because NoOpcGridView, m_checkBox1 and the other designer-backed
            // properties return fields that the designer code assigns.
            InitializeComponent();

            _protectableItemService = protectableItemService;
            _pollGroupServiceIde = pollGroupServiceIde;
            _featureSecurityServiceIde = featureSecurityServiceIde;
            _opcUaServerServiceIde = opcUaServerServiceIde;
            _opcUaBrowseNameResolver = opcUaBrowseNameResolver;
            _projectItemFinder = projectItemFinder;
            _projectManager = projectManager;
            _messageBoxService = messageBoxService;

            // Turns on copy and paste in the grid. DataPasted below lets the control react after
            // rows have been pasted.
            NoOpcGridView.AllowCopyPaste = true;

            NoOpcGridView.DataPasted += NoOpcGridView_DataPasted;
            
            NoOpcGridView.ValidatingEditor += OnOpcGridViewNameValidatingEditor;

            NoOpcGridView.RowCellStyle += OnGridView_RowCellStyle;

            NoOpcGridView.CustomDrawCell += OnOpcGridViewCustomDrawCell;
            
            NoOpcGridView.ShowingEditor += SelectedGridRowBeforeSidebarCheck;

            // DevExpress raises this event to get and set the values of unbound columns, so those
            // columns take their contents from OnCustomDataSource.
            NoOpcGridView.CustomUnboundColumnData += OnCustomDataSource;

            #region DESIGNER

            m_checkBox1.CheckedChanged += OnCheckScalingColumns;
            m_checkBox2.CheckedChanged += OnCheckDataExchangeColumns;
            m_checkBox3.CheckedChanged += OnCheckOthersColumns;
            m_aliasComboBox.Enter += OnDevExpressPositionCombobox;
            m_buttonEdit2.ButtonClick += RemoveButton_ButtonClick;

            #endregion

            ShowTagPublicColumn();
            InitializeRepositoryItems();
            InitializeBands();
            InitializeColumns();
            InitializeLookUpEdits();
            InitializeContextMenu();
            InitializeIndexRegisterColumn();
            InitializeFilter();
            InitializeEventHandlers();

            // F1 pressed in the designer view's filter box is routed to the search help handler.
            m_designerViewControl.FilterTextBox.HelpRequested += OnSearchHelpRequested;

            #region HOME_MENU
           
            m_btnAddTag = new BarButtonItem(m_designerViewControl.AddButtonBarManager, TextsIde.TagsControlAddTag);
            m_designerViewControl.AddButtonPopupMenu.AddItem(m_btnAddTag);

            m_btnAddSystemTag = new BarButtonItem(m_designerViewControl.AddButtonBarManager, TextsIde.TagsControlAddSystemTag);
            m_designerViewControl.AddButtonPopupMenu.AddItem(m_btnAddSystemTag);

            m_btnRemoveTag = new BarButtonItem(m_designerViewControl.DeleteButtonBarManager, TextsIde.TagsControlDeleteTag);
            m_designerViewControl.DeleteButtonPopupMenu.AddItem(m_btnRemoveTag);
            // The delete button gets a drop-down arrow because its popup menu now holds two
            // commands: delete tag and remove unused tags.
            m_designerViewControl.DeleteButton.DropDownArrowStyle = DropDownArrowStyle.Show;

            m_btnRemoveUnusedTags = new BarButtonItem(m_designerViewControl.DeleteButtonBarManager, TextsIde.RemoveUnusedTagsButtonCaption);
            m_btnRemoveUnusedTags.Name = "RemoveUnusedTagsBarButtonItem";
            // The same handler is also attached to the designer view's RemoveUnusedTagsClick
            // further down, so the menu item and the context menu lead to the same action.
            m_btnRemoveUnusedTags.ItemClick += RemoveUnusedTagsItemMenu_Click;
            m_designerViewControl.DeleteButtonPopupMenu.AddItem(m_btnRemoveUnusedTags);

            m_btnAddTag.Name = "btnAddTag";
            m_btnAddTag.ItemClick += AddRowButton_Click;

            m_btnAddSystemTag.Name = "btnAddSystemTag";
            m_btnAddSystemTag.ItemClick += AddSystemTagsButton_Click;

            #region Restriction of availability of system tags

            // Evaluated only once, when the control is built. If the SystemTagFeature activation
            // changes afterwards, this code does not update the button's visibility.
            m_btnAddSystemTag.Visibility = _featureSecurityServiceIde.Value.IsActivated<SystemTagFeature>() ? BarItemVisibility.Always : BarItemVisibility.Never;

            #endregion

            m_btnRemoveTag.Name = "btnDeleteTag";
            m_btnRemoveTag.ItemClick += DeleteRowButton_Click;

            // Places the startup value options group box, which holds the three column checkboxes,
            // on the designer view's home tab.
            m_designerViewControl.InjectToHomeTab(m_optionsGroupBox);

            #endregion

            m_designerViewControl.ImportButtonClick += ImportCompleteOpcTagListClick;
            m_designerViewControl.ExportButtonClick += ExportCompleteOpcTagListClick;
            m_designerViewControl.ShowSyncButton = true;
            m_designerViewControl.SyncButtonClick += OnOpcGridViewSyncButtonClick;
            m_designerViewControl.CrossReferenceButtonClick += GotoCrossRefItemMenu_Click;
            m_designerViewControl.RemoveUnusedTagsClick += RemoveUnusedTagsItemMenu_Click;
            m_designerViewControl.CreateSeriesButtonClick += CreateSeriesMenu_Click;
            // Adds "remove unused" and "create series" entries to the context menu, in addition to
            // the toolbar events hooked above.
            m_designerViewControl.ShowRemoveUnusedTagsInContextMenu = true;
            m_designerViewControl.ShowCreateSeriesInContextMenu = true;
            m_designerViewControl.ShowCrossReferenceButton = true;
            m_designerViewControl.ShowSettingsButton = false;
            m_designerViewControl.ShowFilterText = true;
            m_designerViewControl.ShowImportExportButtons = true;
        }

        #endregion
        
        /// <summary>
        /// The chained assignment gives Visible and ShowInCustomizationForm the same value. When
        /// TagsPublicColumnFeature is off, the IsPublic column is hidden and users also cannot
        /// bring it back through the column customization form.
        /// </summary>
        private void ShowTagPublicColumn()
        {
            NoPublicColumn.Visible = NoPublicColumn.OptionsColumn.ShowInCustomizationForm
                    = _featureSecurityServiceIde.Value.IsActivated<TagsPublicColumnFeature>();
        }
        
        /// <summary>
        /// Runs on every change to the global structured tags list and re-evaluates every sync
        /// button. The OPC client service is looked up again for each button on each call.
        /// </summary>
        private void OnGlobalStructuredTagsListChanged(object sender, ListChangedEventArgs e)
        {
            foreach (var btnBarItem in FindButtons(itm => itm.ButtonType == ButtonType.Sync))
            {
                // FindButtons yields only bar items whose Tag is a ButtonTag, so each has its
                // controller's name.
                var type = (btnBarItem.Tag as ButtonTag)?.ControllerName;

                // A button is enabled only while at least one global structured tag instance of
                // its controller exists. The cast throws if the registered IOpcClientServiceIde service
                // does not also implement IOpcClientServiceCF.
                btnBarItem.Enabled = ((IOpcClientServiceCF)ServiceContainerCF.GetService<IOpcClientServiceIde>()).GlobalController
                    .GlobalStructuredTags.OfType<IStructuredTagInstance>().Any(t => t.ControllerName == type);
            }
        }

        #region Validating editor

        /// <summary>
        /// Only columns whose caption resolves to an external OPC Classic data source are checked;
        /// edits in every other column pass. A rejected value keeps the editor open and shows the
        /// formatted error text.
        /// </summary>
        private void OnOpcGridViewNameValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            var gridView = sender as GridView;

            // Skips columns listed in _nonValidatedColumns. The match uses ReferenceEquals, so it
            // succeeds only when both FieldName strings are the same instance.
            if (_nonValidatedColumns.Any(gridColumn => ReferenceEquals(gridColumn.FieldName, gridView?.FocusedColumn.FieldName)))
                return;

            var strValue = e.Value as string;

            m_gridControl.GetSelectedObject();
            // Finds the data source from the focused column's caption. A null result means no
            // check is made.
            var dataSource = GetControllerFromString(gridView.FocusedColumn.Caption);

            if (dataSource != null && dataSource.DataSourceType == DataSourceType.DataSourceOpcClassicExternal)
            {
                if (!IsValidAddress(strValue))
                {
                    e.Valid = false;
                    e.ErrorText = string.Format(TextsIde.IsNotAValidAddress, strValue);
                }
            }
        }
        
        /// <summary>
        /// A null or empty address is accepted, which lets a cell be cleared. Any other value must
        /// start with a backslash: for example, "\Plc1.Tag" passes, while "Plc1.Tag" fails and
        /// produces the IsNotAValidAddress message with that text filled in.
        /// </summary>
        private bool IsValidAddress(string address)
        {
            return string.IsNullOrEmpty(address) || address.StartsWith("\\");
        }
        #endregion

        #region Paint cell

        /// <summary>
        /// Only columns that implement IColumnSupportingCustomCellDraw draw their own cells. They
        /// receive the row object for the event's row handle along with the event arguments. All
        /// other columns return early and keep the grid's default drawing.
        /// </summary>
        private void OnOpcGridViewCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            var col = e.Column as IColumnSupportingCustomCellDraw;

            if (col == null)
                return;

            col.Draw(GridView.GetRow(e.RowHandle), e);
        }

        #endregion

        /// <summary>
        /// The service is resolved on first access and cached. If the lookup returns null, nothing
        /// is cached and the next access tries again.
        /// </summary>
        private ISystemTagServiceIde SystemTagService
        {
            get
            {
                if (_systemTagService == null)
                {
                    _systemTagService = ServiceContainerCF.GetService<ISystemTagServiceIde>();
                }
                return _systemTagService;
            }
        }

        /// <summary>
        /// Uses GetServiceSafe and caches only a non-null result. Callers must allow for a null
        /// return while the audit trail service is unavailable.
        /// </summary>
        private IAuditTrailService AuditTrailService
        {
            get
            {
                if (_auditTrailService == null)
                {
                    _auditTrailService = ServiceContainerCF.GetServiceSafe<IAuditTrailService>();
                }
                return _auditTrailService;
            }
        }

        /// <summary>
        /// Returns null when no IIDEOptionsService is registered, and keeps retrying on later
        /// accesses until the service exists. Callers must handle a null Options value.
        /// </summary>
        private TagsControlOptions Options
        {
            get
            {
                if (_tagsControlOptions == null)
                {
                    var optionsService = ServiceContainerCF.GetServiceSafe<IIDEOptionsService>();
                    if (optionsService != null)
                    {
                        _tagsControlOptions = optionsService.GetOption<TagsControlOptions>(true);
                    }
                }
                return _tagsControlOptions;
            }
        }

        #region Fields

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(TagsControl));

        /// <summary>
        /// Public, static and mutable, so the same eight index register entries are shared by every
        /// TagsControl instance and by any other code that reads the list.
        /// </summary>
        public static readonly List<IndexRegisterInfo> IndexRegisterInfos = new List<IndexRegisterInfo>();

        /// <summary>
        /// Assigned only in the static constructor, as a copy of IndexRegisterInfos with the "not
        /// used" entry first.
        /// </summary>
        public static readonly List<IndexRegisterInfo> IndexRegisterInfosWithNone;

        /// <summary>
        /// Columns whose edits bypass the address check in OnOpcGridViewNameValidatingEditor.
        /// </summary>
        private readonly List<GridColumn> _nonValidatedColumns = new List<GridColumn>();
        
        private readonly NaturalSortComparer _naturalSortComparer = new NaturalSortComparer();

        /// <summary>
        /// Each of the following lazy services is resolved only when its Value is first read.
        /// </summary>
        private readonly ILazy<IProtectableItemServiceIde> _protectableItemService;

        private readonly ILazy<IPollGroupServiceIde> _pollGroupServiceIde;

        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityServiceIde;

        private readonly ILazy<IOpcUaServerServiceIde> _opcUaServerServiceIde;

        private readonly ILazy<IOpcUaBrowseNameResolver> _opcUaBrowseNameResolver;

        private readonly ILazy<IProjectItemFinder> _projectItemFinder;

        private readonly ILazy<IProjectManager> _projectManager;

        private readonly ILazy<IMessageBoxServiceIde> _messageBoxService;

        /// <summary>
        /// Filled on demand by the AuditTrailService property.
        /// </summary>
        private IAuditTrailService _auditTrailService;

        /// <summary>
        /// Filled on demand by the SystemTagService property.
        /// </summary>
        private ISystemTagServiceIde _systemTagService;

        private BarButtonItem m_barButtonItem1;

        private BarButtonItem m_barButtonItem2;

        private BarButtonItem m_barButtonItem3;

        private BarButtonItem m_barButtonItem4;

        private BarButtonItem m_btnAddTag;

        private BarButtonItem m_btnAddSystemTag;

        private BarButtonItem m_btnRemoveTag;

        private BarButtonItem m_btnRemoveUnusedTags;

        private bool m_isBusy;

        /// <summary>
        /// Tuple equality compares both the item and the name, so the same item can be held under
        /// several names, while an identical pair is stored only once.
        /// </summary>
        private readonly HashSet<(IGlobalDataItem, string)> m_dataItemNames
            = new HashSet<(IGlobalDataItem, string)>();

        /// <summary>
        /// Cached result of the Options property; stays null until an options service is found.
        /// </summary>
        private TagsControlOptions _tagsControlOptions;
        
        #endregion

        #region Members

        private BindingSource m_bindingSource;
        /// <summary>
        /// Expression-bodied properties like this one give the designer-created controls the m_
        /// names used throughout the class without storing a second reference.
        /// </summary>
        private DesignerViewControl m_designerViewControl => designerViewControl;
        private PeldevioGridControl m_gridControl => gridControl1;
        private PeldevioGridColumn m_column1;
        private PeldevioGridColumn m_column2;
        private PeldevioGridColumn m_column3;
        private PeldevioGridColumn m_column4;
        private PeldevioGridColumn m_column5;
        private PeldevioGridColumn m_column6;
        private PeldevioGridColumn m_column7;
        private PeldevioGridColumn m_column8;
        private PeldevioGridColumn m_column9;
        private PeldevioGridColumn m_column10;
        private PeldevioGridColumn m_column11;
        private PeldevioGridColumn m_column12;
        private PeldevioGridColumn m_column13;
        private GroupBox m_optionsGroupBox => groupBoxStartupValueActions;
        private CheckBox m_checkBox1 => onlyConnectedCheckBox;
        private CheckBox m_checkBox2 => onlyWhenConnectedCheckBox;
        private CheckBox m_checkBox3 => onConnectionCheckBox;
        /// <summary>
        /// The banded grid view that receives all of the grid event handlers attached in the
        /// constructor.
        /// </summary>
        private PeldevioGridCellSelectionView NoOpcGridView => bandedGridView;
        private DataTypePopupEdit m_dataTypePopupEdit;
        private RepositoryItemTextEdit m_textEdit1;
        private RepositoryItemTextEdit m_textEdit2;
        private RepositoryItemTextEdit m_textEdit3;
        private RepositoryItemLookUpEdit m_lookUpEdit1;
        private RepositoryItemImageComboBox m_imageComboBox1;
        private RepositoryItemCheckEdit m_checkEdit;
        private Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.OpcAliasGridCombobox m_aliasComboBox => opcAliasGridCombobox;
        private RepositoryItemLookUpEdit m_lookUpEdit2;

        private GridBand m_gridBand1;

        private GridBand m_gridBand2;

        private GridBand m_gridBand3;

        private GridBand m_gridBand4;

        private GridBand m_gridBand5;

        private PeldevioGridColumn m_column14;

        private PeldevioGridColumn m_column15;

        private RepositoryItemDataExchangeDirectionButtonEdit m_dataExchangeDirectionEdit;

        private PeldevioGridColumn m_column16;

        private RepositoryItemLookUpEdit m_lookUpEdit3;

        private PeldevioGridColumn m_column17;

        private RepositoryItemActionButtonEdit m_actionButtonEdit;

        private RepositoryItemButtonEdit m_buttonEdit1;

        private PeldevioGridColumn m_column18;

        private RepositoryItemButtonEdit m_buttonEdit2 => componentRemovedRepositoryItemButtonEdit;

        private PeldevioGridColumn m_column19;

        private RepositoryItemImageComboBox m_imageComboBox2;

        private PeldevioGridColumn m_column20;

        /// <summary>
        /// Created inline rather than by the designer. Its FieldName comes from
        /// nameof(IGlobalDataItem.IsPublic), so renaming that property keeps the binding in step at
        /// compile time.
        /// </summary>
        private PeldevioGridColumn NoPublicColumn = new PeldevioGridColumn { Name = nameof(NoPublicColumn), FieldName = nameof(IGlobalDataItem.IsPublic) };

        private PeldevioGridColumn m_column21;

        private PeldevioGridColumn m_column22;

        private RepositoryItemExpressionButtonEdit m_expressionButtonEdit1;

        private RepositoryItemExpressionButtonEdit m_expressionButtonEdit2;

        #endregion
    }
}
