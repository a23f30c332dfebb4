namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    partial class TagsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagsControl));
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition1 = new DevExpress.XtraGrid.StyleFormatCondition();
            this.variableDataTypeColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemDataExchangeDirectionButtonEdit = new Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemDataExchangeDirectionButtonEdit();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.designerViewControl = new Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl();
            this.gridControl1 = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl(this.components);
            this.bandedGridView = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView();
            this.bandGeneral = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.activeColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.nameColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.nameColumn.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            this.actionRepositoryItemButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.directionColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemDirectionImageComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.deviceNameColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.deviceNameRepositoryItemImageComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.bandDataExchange = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.pathColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemTextEditForPathes = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.remotePathColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemTextEditRemotePath = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.localPathColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemExpressionButtonEditLocalPath = new Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemExpressionButtonEdit();
            this.intervalColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemExpressionButtonEditInterval = new Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemExpressionButtonEdit();
            this.bandDatatypeOption = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.dataTypeColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemDataTypePopupEdit = new Peldevio.ApplicationFramework.Controls.Grid.Editors.DataTypePopupEdit();
            this.bandVariableOption = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.initialValueColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.descriptionColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.descriptionRepositoryItemLookUpEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.bandArrayOption = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.arrayScopeColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.arraySizeColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.enableRetentiveRepositoryItemCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.retentiveColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.retentiveRepositoryItemRetentiveEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.opcItemIdleDataItemOptionsColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.numberFormatColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.opcItemIdColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.opcItemIdRepositoryItemTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.xmlConversionColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.xmlConversionRepositoryItemLookUpEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.opcItemBrowsePathColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemActionButtonEditOpcItemBrowsePath = new Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemActionButtonEdit();
            this.opcItemEnabledColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.removedComponentColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.componentRemovedRepositoryItemButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.opcAliasGridCombobox = new Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.OpcAliasGridCombobox();
            this.optionColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.groupBoxStartupValueActions = new System.Windows.Forms.GroupBox();
            this.onlyConnectedCheckBox = new System.Windows.Forms.CheckBox();
            this.onlyWhenConnectedCheckBox = new System.Windows.Forms.CheckBox();
            this.onConnectionCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDataExchangeDirectionButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bandedGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionRepositoryItemButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDirectionImageComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deviceNameRepositoryItemImageComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditForPathes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditRemotePath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemExpressionButtonEditLocalPath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemExpressionButtonEditInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDataTypePopupEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionRepositoryItemLookUpEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.enableRetentiveRepositoryItemCheckEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.retentiveRepositoryItemRetentiveEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.opcItemIdRepositoryItemTextEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xmlConversionRepositoryItemLookUpEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemActionButtonEditOpcItemBrowsePath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.componentRemovedRepositoryItemButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.opcAliasGridCombobox)).BeginInit();
            this.groupBoxStartupValueActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // variableDataTypeColumn
            // 
            resources.ApplyResources(this.variableDataTypeColumn, "variableDataTypeColumn");
            this.variableDataTypeColumn.CustomDataType = null;
            this.variableDataTypeColumn.FieldName = "DataItemType";
            this.variableDataTypeColumn.Name = "variableDataTypeColumn";
            this.variableDataTypeColumn.UnboundType = DevExpress.Data.UnboundColumnType.String;
            // 
            // repositoryItemDataExchangeDirectionButtonEdit
            // 
            this.repositoryItemDataExchangeDirectionButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemDataExchangeDirectionButtonEdit.Name = "repositoryItemDataExchangeDirectionButtonEdit";
            // 
            // designerViewControl
            // 
            resources.ApplyResources(this.designerViewControl, "designerViewControl");
            this.designerViewControl.DesignerBase = null;
            this.designerViewControl.DesignerViewSerializationManager = null;
            this.designerViewControl.GridControl = this.gridControl1;
            this.designerViewControl.Name = "designerViewControl";
            this.designerViewControl.ShowExtraButton = false;
            this.designerViewControl.ShowImportExportButtons = false;
            this.designerViewControl.ShowSettingsButton = false;
            // 
            // gridControl1
            // 
            this.gridControl1.AllowAddNewRow = true;
            this.gridControl1.AllowDeleteRow = true;
            this.gridControl1.AllowEditRow = true;
            this.gridControl1.AutoCommitAllRows = false;
            this.gridControl1.DataSource = this.bindingSource;
            this.gridControl1.DesignerLoaderHost = null;
            resources.ApplyResources(this.gridControl1, "gridControl1");
            this.gridControl1.EmbeddedNavigator.Name = "";
            this.gridControl1.MainView = this.bandedGridView;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEditForPathes,
            this.repositoryItemTextEditRemotePath,
            this.repositoryItemDataTypePopupEdit,
            this.deviceNameRepositoryItemImageComboBox,
            this.enableRetentiveRepositoryItemCheckEdit,
            this.descriptionRepositoryItemLookUpEdit,
            this.opcAliasGridCombobox,
            this.opcItemIdRepositoryItemTextEdit,
            this.xmlConversionRepositoryItemLookUpEdit,
            this.retentiveRepositoryItemRetentiveEdit,
            this.repositoryItemActionButtonEditOpcItemBrowsePath,
            this.actionRepositoryItemButtonEdit,
            this.componentRemovedRepositoryItemButtonEdit,
            this.repositoryItemDirectionImageComboBox,
            this.repositoryItemExpressionButtonEditLocalPath,
            this.repositoryItemExpressionButtonEditInterval});
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.bandedGridView});
            // 
            // bandedGridView
            // 
            this.bandedGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.bandedGridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.bandedGridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.bandedGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.bandedGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(110)))), ((int)(((byte)(111)))));
            this.bandedGridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(113)))), ((int)(((byte)(114)))));
            this.bandedGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.bandedGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.bandedGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(115)))), ((int)(((byte)(116)))));
            this.bandedGridView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(113)))), ((int)(((byte)(114)))));
            this.bandedGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.bandedGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.bandedGridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(115)))), ((int)(((byte)(116)))));
            this.bandedGridView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(113)))), ((int)(((byte)(114)))));
            this.bandedGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.bandedGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            styleFormatCondition1.Appearance.ForeColor = System.Drawing.Color.Blue;
            styleFormatCondition1.Appearance.Options.UseForeColor = true;
            styleFormatCondition1.ApplyToRow = true;
            styleFormatCondition1.Column = this.variableDataTypeColumn;
            styleFormatCondition1.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
            styleFormatCondition1.Value1 = "";
            this.bandedGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] {
            styleFormatCondition1});
            this.bandedGridView.GridControl = this.gridControl1;
            this.bandedGridView.HorzScrollStep = 23;
            this.bandedGridView.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
            this.bandedGridView.Name = "bandedGridView";
            this.bandedGridView.OptionsDetail.EnableMasterViewMode = false;
            this.bandedGridView.OptionsView.ColumnAutoWidth = false;
            this.bandedGridView.OptionsView.ShowBands = true;
            this.bandedGridView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.bandGeneral,
            this.bandDataExchange,
            this.bandDatatypeOption,
            this.bandVariableOption,
            this.bandArrayOption});
            this.bandedGridView.CustomizationFormBounds = new System.Drawing.Rectangle(994, 197, 211, 285);
            this.bandedGridView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.GridView_CustomColumnSort);
            this.bandedGridView.FireSelectionDoneOnDoubleClick = false;
            this.bandedGridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.activeColumn,
            this.nameColumn,
            this.dataTypeColumn,
            this.pathColumn,
            this.remotePathColumn,
            this.localPathColumn,
            this.intervalColumn,
            this.directionColumn,
            this.deviceNameColumn,
            this.opcItemEnabledColumn,
            this.retentiveColumn,
            this.opcItemIdleDataItemOptionsColumn,
            this.numberFormatColumn,
            this.opcItemIdColumn,
            this.arraySizeColumn,
            this.xmlConversionColumn,
            this.descriptionColumn,
            this.initialValueColumn,
            this.variableDataTypeColumn,
            this.arrayScopeColumn,
            this.opcItemBrowsePathColumn,
            this.removedComponentColumn});
            // 
            // bandGeneral
            // 
            this.bandGeneral.Columns.Add(this.activeColumn);
            this.bandGeneral.Columns.Add(this.nameColumn);
            this.bandGeneral.Columns.Add(this.directionColumn);
            this.bandGeneral.Columns.Add(this.deviceNameColumn);
            resources.ApplyResources(this.bandGeneral, "bandGeneral");
            // 
            // activeColumn
            // 
            resources.ApplyResources(this.activeColumn, "activeColumn");
            this.activeColumn.ColumnEdit = this.enableRetentiveRepositoryItemCheckEdit;
            this.activeColumn.CustomDataType = null;
            this.activeColumn.FieldName = "Active";
            this.activeColumn.Name = "activeColumn";
            this.activeColumn.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
            // 
            // nameColumn
            // 
            resources.ApplyResources(this.nameColumn, "nameColumn");
            this.nameColumn.ColumnEdit = this.actionRepositoryItemButtonEdit;
            this.nameColumn.CustomDataType = null;
            this.nameColumn.FieldName = "DataItemName";
            this.nameColumn.Name = "nameColumn";
            // 
            // actionRepositoryItemButtonEdit
            // 
            resources.ApplyResources(this.actionRepositoryItemButtonEdit, "actionRepositoryItemButtonEdit");
            this.actionRepositoryItemButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close, "...")});
            this.actionRepositoryItemButtonEdit.Name = "actionRepositoryItemButtonEdit";
            this.actionRepositoryItemButtonEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.OnButtonPressed);
            // 
            // directionColumn
            // 
            resources.ApplyResources(this.directionColumn, "directionColumn");
            this.directionColumn.ColumnEdit = this.repositoryItemDirectionImageComboBox;
            this.directionColumn.CustomDataType = null;
            this.directionColumn.FieldName = "Direction";
            this.directionColumn.Name = "directionColumn";
            // 
            // repositoryItemDirectionImageComboBox
            // 
            resources.ApplyResources(this.repositoryItemDirectionImageComboBox, "repositoryItemDirectionImageComboBox");
            this.repositoryItemDirectionImageComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemDirectionImageComboBox.Name = "repositoryItemDirectionImageComboBox";
            this.repositoryItemDirectionImageComboBox.FormatEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.repositoryItemDirectionImageComboBox_FormatEditValue);
            this.repositoryItemDirectionImageComboBox.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.repositoryItemDirectionImageComboBox_CustomDisplayText);
            // 
            // deviceNameColumn
            // 
            resources.ApplyResources(this.deviceNameColumn, "deviceNameColumn");
            this.deviceNameColumn.ColumnEdit = this.deviceNameRepositoryItemImageComboBox;
            this.deviceNameColumn.CustomDataType = null;
            this.deviceNameColumn.FieldName = "DeviceName";
            this.deviceNameColumn.Name = "deviceNameColumn";
            // 
            // deviceNameRepositoryItemImageComboBox
            // 
            this.deviceNameRepositoryItemImageComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.deviceNameRepositoryItemImageComboBox.ImmediatePopup = true;
            this.deviceNameRepositoryItemImageComboBox.Name = "deviceNameRepositoryItemImageComboBox";
            this.deviceNameRepositoryItemImageComboBox.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // bandDataExchange
            // 
            this.bandDataExchange.Columns.Add(this.pathColumn);
            this.bandDataExchange.Columns.Add(this.remotePathColumn);
            this.bandDataExchange.Columns.Add(this.localPathColumn);
            this.bandDataExchange.Columns.Add(this.intervalColumn);
            resources.ApplyResources(this.bandDataExchange, "bandDataExchange");
            // 
            // pathColumn
            // 
            resources.ApplyResources(this.pathColumn, "pathColumn");
            this.pathColumn.ColumnEdit = this.repositoryItemTextEditForPathes;
            this.pathColumn.CustomDataType = null;
            this.pathColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.pathColumn.FieldName = "Path";
            this.pathColumn.Name = "pathColumn";
            // 
            // repositoryItemTextEditForPathes
            // 
            this.repositoryItemTextEditForPathes.Name = "repositoryItemTextEditForPathes";
            this.repositoryItemTextEditForPathes.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            // 
            // remotePathColumn
            // 
            resources.ApplyResources(this.remotePathColumn, "remotePathColumn");
            this.remotePathColumn.ColumnEdit = this.repositoryItemTextEditRemotePath;
            this.remotePathColumn.CustomDataType = null;
            this.remotePathColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.remotePathColumn.FieldName = "DevicePath";
            this.remotePathColumn.Name = "remotePathColumn";
            // 
            // repositoryItemTextEditRemotePath
            // 
            this.repositoryItemTextEditRemotePath.Name = "repositoryItemTextEditRemotePath";
            this.repositoryItemTextEditRemotePath.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            // 
            // localPathColumn
            // 
            resources.ApplyResources(this.localPathColumn, "localPathColumn");
            this.localPathColumn.ColumnEdit = this.repositoryItemExpressionButtonEditLocalPath;
            this.localPathColumn.CustomDataType = null;
            this.localPathColumn.FieldName = "VariablePath";
            this.localPathColumn.Name = "localPathColumn";
            // 
            // repositoryItemExpressionButtonEditLocalPath
            // 
            resources.ApplyResources(this.repositoryItemExpressionButtonEditLocalPath, "repositoryItemExpressionButtonEditLocalPath");
            this.repositoryItemExpressionButtonEditLocalPath.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemExpressionButtonEditLocalPath.Name = "repositoryItemExpressionButtonEditLocalPath";
            // 
            // intervalColumn
            // 
            resources.ApplyResources(this.intervalColumn, "intervalColumn");
            this.intervalColumn.ColumnEdit = this.repositoryItemExpressionButtonEditInterval;
            this.intervalColumn.CustomDataType = null;
            this.intervalColumn.FieldName = "Interval";
            this.intervalColumn.Name = "intervalColumn";
            // 
            // repositoryItemExpressionButtonEditInterval
            // 
            resources.ApplyResources(this.repositoryItemExpressionButtonEditInterval, "repositoryItemExpressionButtonEditInterval");
            this.repositoryItemExpressionButtonEditInterval.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemExpressionButtonEditInterval.Name = "repositoryItemExpressionButtonEditInterval";
            // 
            // bandDatatypeOption
            // 
            this.bandDatatypeOption.Columns.Add(this.dataTypeColumn);
            resources.ApplyResources(this.bandDatatypeOption, "bandDatatypeOption");
            // 
            // dataTypeColumn
            // 
            resources.ApplyResources(this.dataTypeColumn, "dataTypeColumn");
            this.dataTypeColumn.ColumnEdit = this.repositoryItemDataTypePopupEdit;
            this.dataTypeColumn.CustomDataType = null;
            this.dataTypeColumn.FieldName = "dataTypeColumn";
            this.dataTypeColumn.Name = "dataTypeColumn";
            this.dataTypeColumn.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            // 
            // repositoryItemDataTypePopupEdit
            // 
            resources.ApplyResources(this.repositoryItemDataTypePopupEdit, "repositoryItemDataTypePopupEdit");
            this.repositoryItemDataTypePopupEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemDataTypePopupEdit.CloseOnLostFocus = false;
            this.repositoryItemDataTypePopupEdit.CloseOnOuterMouseClick = false;
            this.repositoryItemDataTypePopupEdit.Name = "repositoryItemDataTypePopupEdit";
            this.repositoryItemDataTypePopupEdit.ShowPopupCloseButton = false;
            // 
            // bandVariableOption
            // 
            this.bandVariableOption.Columns.Add(this.initialValueColumn);
            this.bandVariableOption.Columns.Add(this.descriptionColumn);
            resources.ApplyResources(this.bandVariableOption, "bandVariableOption");
            // 
            // initialValueColumn
            // 
            resources.ApplyResources(this.initialValueColumn, "initialValueColumn");
            this.initialValueColumn.ColumnEdit = this.repositoryItemDataExchangeDirectionButtonEdit;
            this.initialValueColumn.CustomDataType = null;
            this.initialValueColumn.FieldName = "initialValueColumn";
            this.initialValueColumn.Name = "initialValueColumn";
            this.initialValueColumn.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            // 
            // descriptionColumn
            // 
            resources.ApplyResources(this.descriptionColumn, "descriptionColumn");
            this.descriptionColumn.ColumnEdit = this.descriptionRepositoryItemLookUpEdit;
            this.descriptionColumn.CustomDataType = null;
            this.descriptionColumn.FieldName = "Description";
            this.descriptionColumn.Name = "descriptionColumn";
            // 
            // descriptionRepositoryItemLookUpEdit
            // 
            resources.ApplyResources(this.descriptionRepositoryItemLookUpEdit, "descriptionRepositoryItemLookUpEdit");
            this.descriptionRepositoryItemLookUpEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.descriptionRepositoryItemLookUpEdit.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("DataItemName", "DataItemName", 90),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Description", "Description", 90),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Value", "Value", 67)});
            this.descriptionRepositoryItemLookUpEdit.DisplayMember = "DataItemName";
            this.descriptionRepositoryItemLookUpEdit.Name = "descriptionRepositoryItemLookUpEdit";
            this.descriptionRepositoryItemLookUpEdit.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.descriptionRepositoryItemLookUpEdit_CustomDisplayText);
            // 
            // bandArrayOption
            // 
            this.bandArrayOption.Columns.Add(this.arrayScopeColumn);
            this.bandArrayOption.Columns.Add(this.arraySizeColumn);
            this.bandArrayOption.Columns.Add(this.retentiveColumn);
            this.bandArrayOption.Columns.Add(this.opcItemIdleDataItemOptionsColumn);
            this.bandArrayOption.Columns.Add(this.numberFormatColumn);
            this.bandArrayOption.Columns.Add(this.opcItemIdColumn);
            this.bandArrayOption.Columns.Add(this.xmlConversionColumn);
            this.bandArrayOption.Columns.Add(this.opcItemBrowsePathColumn);
            this.bandArrayOption.Columns.Add(this.opcItemEnabledColumn);
            this.bandArrayOption.Columns.Add(this.removedComponentColumn);
            resources.ApplyResources(this.bandArrayOption, "bandArrayOption");
            // 
            // arrayScopeColumn
            // 
            resources.ApplyResources(this.arrayScopeColumn, "arrayScopeColumn");
            this.arrayScopeColumn.CustomDataType = null;
            this.arrayScopeColumn.FieldName = "ArrayScope";
            this.arrayScopeColumn.Name = "arrayScopeColumn";
            // 
            // arraySizeColumn
            // 
            resources.ApplyResources(this.arraySizeColumn, "arraySizeColumn");
            this.arraySizeColumn.ColumnEdit = this.enableRetentiveRepositoryItemCheckEdit;
            this.arraySizeColumn.CustomDataType = null;
            this.arraySizeColumn.FieldName = "ArraySize";
            this.arraySizeColumn.Name = "arraySizeColumn";
            // 
            // enableRetentiveRepositoryItemCheckEdit
            // 
            resources.ApplyResources(this.enableRetentiveRepositoryItemCheckEdit, "enableRetentiveRepositoryItemCheckEdit");
            this.enableRetentiveRepositoryItemCheckEdit.Name = "enableRetentiveRepositoryItemCheckEdit";
            // 
            // retentiveColumn
            // 
            resources.ApplyResources(this.retentiveColumn, "retentiveColumn");
            this.retentiveColumn.ColumnEdit = this.retentiveRepositoryItemRetentiveEdit;
            this.retentiveColumn.CustomDataType = null;
            this.retentiveColumn.FieldName = "Retentive";
            this.retentiveColumn.Name = "retentiveColumn";
            // 
            // retentiveRepositoryItemRetentiveEdit
            // 
            resources.ApplyResources(this.retentiveRepositoryItemRetentiveEdit, "retentiveRepositoryItemRetentiveEdit");
            this.retentiveRepositoryItemRetentiveEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.retentiveRepositoryItemRetentiveEdit.DisplayMember = "DataItemName";
            this.retentiveRepositoryItemRetentiveEdit.Name = "retentiveRepositoryItemRetentiveEdit";
            this.retentiveRepositoryItemRetentiveEdit.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.retentiveRepositoryItemRetentiveEdit_CustomDisplayText);
            // 
            // opcItemIdleDataItemOptionsColumn
            // 
            resources.ApplyResources(this.opcItemIdleDataItemOptionsColumn, "opcItemIdleDataItemOptionsColumn");
            this.opcItemIdleDataItemOptionsColumn.ColumnEdit = this.enableRetentiveRepositoryItemCheckEdit;
            this.opcItemIdleDataItemOptionsColumn.CustomDataType = null;
            this.opcItemIdleDataItemOptionsColumn.FieldName = "IdleDataItemOptions";
            this.opcItemIdleDataItemOptionsColumn.Name = "opcItemIdleDataItemOptionsColumn";
            // 
            // numberFormatColumn
            // 
            resources.ApplyResources(this.numberFormatColumn, "numberFormatColumn");
            this.numberFormatColumn.ColumnEdit = this.enableRetentiveRepositoryItemCheckEdit;
            this.numberFormatColumn.CustomDataType = null;
            this.numberFormatColumn.FieldName = "NumberFormat";
            this.numberFormatColumn.Name = "numberFormatColumn";
            // 
            // opcItemIdColumn
            // 
            resources.ApplyResources(this.opcItemIdColumn, "opcItemIdColumn");
            this.opcItemIdColumn.ColumnEdit = this.opcItemIdRepositoryItemTextEdit;
            this.opcItemIdColumn.CustomDataType = null;
            this.opcItemIdColumn.FieldName = "ItemID";
            this.opcItemIdColumn.Name = "opcItemIdColumn";
            // 
            // opcItemIdRepositoryItemTextEdit
            // 
            this.opcItemIdRepositoryItemTextEdit.Name = "opcItemIdRepositoryItemTextEdit";
            // 
            // xmlConversionColumn
            // 
            resources.ApplyResources(this.xmlConversionColumn, "xmlConversionColumn");
            this.xmlConversionColumn.ColumnEdit = this.xmlConversionRepositoryItemLookUpEdit;
            this.xmlConversionColumn.CustomDataType = null;
            this.xmlConversionColumn.FieldName = "XmlConversion";
            this.xmlConversionColumn.Name = "xmlConversionColumn";
            // 
            // xmlConversionRepositoryItemLookUpEdit
            // 
            resources.ApplyResources(this.xmlConversionRepositoryItemLookUpEdit, "xmlConversionRepositoryItemLookUpEdit");
            this.xmlConversionRepositoryItemLookUpEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.xmlConversionRepositoryItemLookUpEdit.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Value", "XmlConversionValue", 20, DevExpress.Utils.FormatType.None, "", false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.None),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("DataItemName", "DataItemName", 20, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.None)});
            this.xmlConversionRepositoryItemLookUpEdit.DisplayMember = "DataItemName";
            this.xmlConversionRepositoryItemLookUpEdit.DropDownRows = 9;
            this.xmlConversionRepositoryItemLookUpEdit.Name = "xmlConversionRepositoryItemLookUpEdit";
            this.xmlConversionRepositoryItemLookUpEdit.PopupWidth = 131;
            this.xmlConversionRepositoryItemLookUpEdit.ValueMember = "Value";
            // 
            // opcItemBrowsePathColumn
            // 
            resources.ApplyResources(this.opcItemBrowsePathColumn, "opcItemBrowsePathColumn");
            this.opcItemBrowsePathColumn.ColumnEdit = this.repositoryItemActionButtonEditOpcItemBrowsePath;
            this.opcItemBrowsePathColumn.CustomDataType = null;
            this.opcItemBrowsePathColumn.FieldName = "OpcItemBrowsePath";
            this.opcItemBrowsePathColumn.Name = "opcItemBrowsePathColumn";
            // 
            // repositoryItemActionButtonEditOpcItemBrowsePath
            // 
            resources.ApplyResources(this.repositoryItemActionButtonEditOpcItemBrowsePath, "repositoryItemActionButtonEditOpcItemBrowsePath");
            this.repositoryItemActionButtonEditOpcItemBrowsePath.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemActionButtonEditOpcItemBrowsePath.Name = "repositoryItemActionButtonEditOpcItemBrowsePath";
            this.repositoryItemActionButtonEditOpcItemBrowsePath.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // opcItemEnabledColumn
            // 
            resources.ApplyResources(this.opcItemEnabledColumn, "opcItemEnabledColumn");
            this.opcItemEnabledColumn.ColumnEdit = this.enableRetentiveRepositoryItemCheckEdit;
            this.opcItemEnabledColumn.CustomDataType = null;
            this.opcItemEnabledColumn.FieldName = "OpcItemEnabled";
            this.opcItemEnabledColumn.Name = "opcItemEnabledColumn";
            // 
            // removedComponentColumn
            // 
            resources.ApplyResources(this.removedComponentColumn, "removedComponentColumn");
            this.removedComponentColumn.ColumnEdit = this.componentRemovedRepositoryItemButtonEdit;
            this.removedComponentColumn.CustomDataType = null;
            this.removedComponentColumn.FieldName = "RemovedComponentDetail";
            this.removedComponentColumn.Name = "removedComponentColumn";
            this.removedComponentColumn.UnboundType = DevExpress.Data.UnboundColumnType.String;
            // 
            // componentRemovedRepositoryItemButtonEdit
            // 
            resources.ApplyResources(this.componentRemovedRepositoryItemButtonEdit, "componentRemovedRepositoryItemButtonEdit");
            this.componentRemovedRepositoryItemButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.componentRemovedRepositoryItemButtonEdit.Name = "componentRemovedRepositoryItemButtonEdit";
            this.componentRemovedRepositoryItemButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // opcAliasGridCombobox
            // 
            resources.ApplyResources(this.opcAliasGridCombobox, "opcAliasGridCombobox");
            this.opcAliasGridCombobox.CloseOnLostFocus = false;
            this.opcAliasGridCombobox.CloseOnOuterMouseClick = false;
            this.opcAliasGridCombobox.Name = "opcAliasGridCombobox";
            this.opcAliasGridCombobox.ShowPopupCloseButton = false;
            this.opcAliasGridCombobox.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            // 
            // optionColumn
            // 
            resources.ApplyResources(this.optionColumn, "optionColumn");
            this.optionColumn.ColumnEdit = this.enableRetentiveRepositoryItemCheckEdit;
            this.optionColumn.CustomDataType = null;
            this.optionColumn.FieldName = "Option";
            this.optionColumn.Name = "optionColumn";
            // 
            // groupBoxStartupValueActions
            // 
            this.groupBoxStartupValueActions.Controls.Add(this.onlyConnectedCheckBox);
            this.groupBoxStartupValueActions.Controls.Add(this.onlyWhenConnectedCheckBox);
            this.groupBoxStartupValueActions.Controls.Add(this.onConnectionCheckBox);
            resources.ApplyResources(this.groupBoxStartupValueActions, "groupBoxStartupValueActions");
            this.groupBoxStartupValueActions.Name = "groupBoxStartupValueActions";
            this.groupBoxStartupValueActions.TabStop = false;
            // 
            // onlyConnectedCheckBox
            // 
            resources.ApplyResources(this.onlyConnectedCheckBox, "onlyConnectedCheckBox");
            this.onlyConnectedCheckBox.Name = "onlyConnectedCheckBox";
            this.onlyConnectedCheckBox.UseVisualStyleBackColor = true;
            // 
            // onlyWhenConnectedCheckBox
            // 
            resources.ApplyResources(this.onlyWhenConnectedCheckBox, "onlyWhenConnectedCheckBox");
            this.onlyWhenConnectedCheckBox.Name = "onlyWhenConnectedCheckBox";
            this.onlyWhenConnectedCheckBox.UseVisualStyleBackColor = true;
            // 
            // onConnectionCheckBox
            // 
            resources.ApplyResources(this.onConnectionCheckBox, "onConnectionCheckBox");
            this.onConnectionCheckBox.Name = "onConnectionCheckBox";
            this.onConnectionCheckBox.UseVisualStyleBackColor = true;
            // 
            // TagsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.designerViewControl);
            this.Name = "TagsControl";
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDataExchangeDirectionButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bandedGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionRepositoryItemButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDirectionImageComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deviceNameRepositoryItemImageComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditForPathes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditRemotePath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemExpressionButtonEditLocalPath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemExpressionButtonEditInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDataTypePopupEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionRepositoryItemLookUpEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.enableRetentiveRepositoryItemCheckEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.retentiveRepositoryItemRetentiveEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.opcItemIdRepositoryItemTextEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xmlConversionRepositoryItemLookUpEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemActionButtonEditOpcItemBrowsePath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.componentRemovedRepositoryItemButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.opcAliasGridCombobox)).EndInit();
            this.groupBoxStartupValueActions.ResumeLayout(false);
            this.groupBoxStartupValueActions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        #endregion

        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit actionRepositoryItemButtonEdit;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn activeColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn arrayScopeColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn arraySizeColumn;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand bandArrayOption;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand bandDataExchange;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand bandDatatypeOption;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand bandGeneral;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand bandVariableOption;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView bandedGridView;
        private System.Windows.Forms.BindingSource bindingSource;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit componentRemovedRepositoryItemButtonEdit;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn dataTypeColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn descriptionColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit descriptionRepositoryItemLookUpEdit;
        private Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl designerViewControl;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn deviceNameColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox deviceNameRepositoryItemImageComboBox;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn directionColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit enableRetentiveRepositoryItemCheckEdit;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl gridControl1;
        private System.Windows.Forms.GroupBox groupBoxStartupValueActions;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn initialValueColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn intervalColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn localPathColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn nameColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn numberFormatColumn;
        private System.Windows.Forms.CheckBox onConnectionCheckBox;
        private System.Windows.Forms.CheckBox onlyConnectedCheckBox;
        private System.Windows.Forms.CheckBox onlyWhenConnectedCheckBox;
        private Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.OpcAliasGridCombobox opcAliasGridCombobox;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn opcItemBrowsePathColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn opcItemEnabledColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn opcItemIdColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit opcItemIdRepositoryItemTextEdit;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn opcItemIdleDataItemOptionsColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn optionColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn pathColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn remotePathColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn removedComponentColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemActionButtonEdit repositoryItemActionButtonEditOpcItemBrowsePath;
        private Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemDataExchangeDirectionButtonEdit repositoryItemDataExchangeDirectionButtonEdit;
        private Peldevio.ApplicationFramework.Controls.Grid.Editors.DataTypePopupEdit repositoryItemDataTypePopupEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemDirectionImageComboBox;
        private Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemExpressionButtonEdit repositoryItemExpressionButtonEditInterval;
        private Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemExpressionButtonEdit repositoryItemExpressionButtonEditLocalPath;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEditForPathes;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEditRemotePath;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn retentiveColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit retentiveRepositoryItemRetentiveEdit;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn variableDataTypeColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn xmlConversionColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit xmlConversionRepositoryItemLookUpEdit;
    }
}
