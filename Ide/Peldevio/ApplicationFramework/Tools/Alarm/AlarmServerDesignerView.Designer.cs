namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    partial class AlarmServerDesignerView
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmServerDesignerView));
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            this.repositoryItemDynamicTextButtonEditText = new Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemDynamicTextButtonEdit();
            this.globallyAvailableDataSourcesObserver1 = new Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers.GloballyAvailableDataSourcesObserver();
            this.dataConnectionGridComboboxAlarmItem = new Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.DataConnectionGridCombobox();
            this.repositoryItemExpressionButtonEdit1 = new Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemExpressionButtonEdit();
            this.repositoryItemAlarmItemRemoteAckExpressionButtonEdit = new Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemAlarmItemRemoteAckExpressionButtonEdit();
            this.repositoryItemAlarmGroupRemoteAckExpressionButtonEdit = new Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemAlarmGroupRemoteAckExpressionButtonEdit();
            this.repositoryItemImageComboBoxComparerType = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.repositoryItemActionButtonEditAlarmItem = new Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemActionButtonEdit();
            this.alarmItemsDetailGridView = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView();
            this.gridColumnItemId = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnItemText = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnSource = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnItemExpression = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnItemComparerType = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnItemValue = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnItemHistory = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnItemRepeatCount = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnItemRemoteAckSource = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnItemRemoteAckExpression = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnItemEnabled = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnItemSendToAlarmDistributorServer = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnItemActions = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.alarmItemsGridControl = new Peldevio.ApplicationFramework.Controls.Grid.EmptyFromStartGridControl(this.components);
            this.alarmItemsGridView = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView();
            this.gridBandMain = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.tabControl = new DevExpress.XtraTab.XtraTabControl();
            this.tabPageAlarmItems = new DevExpress.XtraTab.XtraTabPage();
            this.DesignerAlarmItems = new Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl("AlarmServer.AlarmItems", (control) =>
            {
                control.ShowImportExportButtons = true;
                control.ShowSettingsButton = true;
            });
            this.tabPageAlarmGroups = new DevExpress.XtraTab.XtraTabPage();
            this.alarmGroupsGridControl = new Peldevio.ApplicationFramework.Controls.Grid.EmptyFromStartGridControl(this.components);
            this.alarmGroupsGridView = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView();
            this.gridColumnGroupName = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnGroupText = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnGroupActiveForeColor = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemColorEdit = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioRepositoryColorEdit();
            this.gridColumnGroupActiveBackColor = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnGroupInactiveForeColor = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnGroupInactiveBackColor = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnGroupAcknowledgedForeColor = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnGroupAcknowledgedBackColor = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnGroupNormalForeColor = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnGroupNormalBackColor = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnGroupRemoteAckSource = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnGroupRemoteAckExpression = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.dataConnectionGridComboboxAlarmGroup = new Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.DataConnectionGridCombobox();
            this.gridColumnGroupSendToAlarmDistributorServer = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.gridColumnGroupActions = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.repositoryItemActionButtonEditAlarmGroup = new Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemActionButtonEdit();
            this.DesignerAlarmGroups = new Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl();
            this.alarmItemTextIdBrowserContainerEdit = new Peldevio.ApplicationFramework.Controls.TextIdBrowser.AlarmItemTextIdBrowserContainerEdit();
            this.alarmGroupTextIdBrowserContainerEdit = new Peldevio.ApplicationFramework.Controls.TextIdBrowser.TextIdBrowserContainerEdit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDynamicTextButtonEditText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataConnectionGridComboboxAlarmItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemExpressionButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemAlarmItemRemoteAckExpressionButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemAlarmGroupRemoteAckExpressionButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxComparerType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemActionButtonEditAlarmItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmItemsDetailGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmItemsGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmItemsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPageAlarmItems.SuspendLayout();
            this.tabPageAlarmGroups.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.alarmGroupsGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmGroupsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataConnectionGridComboboxAlarmGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemActionButtonEditAlarmGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmItemTextIdBrowserContainerEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmGroupTextIdBrowserContainerEdit)).BeginInit();
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScaleDimensions = this.CurrentAutoScaleDimensions;
            // 
            // repositoryItemDynamicTextButtonEditText
            // 
            this.repositoryItemDynamicTextButtonEditText.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close)});
            this.repositoryItemDynamicTextButtonEditText.Name = "repositoryItemDynamicTextButtonEditText";
            // 
            // dataConnectionGridComboboxAlarmItem
            // 
            resources.ApplyResources(this.dataConnectionGridComboboxAlarmItem, "dataConnectionGridComboboxAlarmItem");
            this.dataConnectionGridComboboxAlarmItem.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dataConnectionGridComboboxAlarmItem.CloseOnLostFocus = false;
            this.dataConnectionGridComboboxAlarmItem.CloseOnOuterMouseClick = false;
            this.dataConnectionGridComboboxAlarmItem.Name = "dataConnectionGridComboboxAlarmItem";
            this.dataConnectionGridComboboxAlarmItem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.dataConnectionGridComboboxAlarmItem.DataSourcesObserver = this.globallyAvailableDataSourcesObserver1;
            // 
            // repositoryItemExpressionButtonEdit1
            // 
            this.repositoryItemExpressionButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemExpressionButtonEdit1.Name = "repositoryItemExpressionButtonEdit1";
            this.repositoryItemExpressionButtonEdit1.Validating += this.OnExpressionEditValidating;
            // 
            // repositoryItemImageComboBoxComparerType
            // 
            this.repositoryItemImageComboBoxComparerType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBoxComparerType.Name = "repositoryItemImageComboBoxComparerType";
            // 
            // repositoryItemActionButtonEditAlarmItem
            // 
            this.repositoryItemActionButtonEditAlarmItem.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemActionButtonEditAlarmItem.Name = "repositoryItemActionButtonEditAlarmItem";
            this.repositoryItemActionButtonEditAlarmItem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // alarmItemsDetailGridView
            // 
            this.alarmItemsDetailGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.alarmItemsDetailGridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.alarmItemsDetailGridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.alarmItemsDetailGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.alarmItemsDetailGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.alarmItemsDetailGridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(14)))), ((int)(((byte)(73)))));
            this.alarmItemsDetailGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.alarmItemsDetailGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.alarmItemsDetailGridView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(14)))), ((int)(((byte)(73)))));
            this.alarmItemsDetailGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.alarmItemsDetailGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.alarmItemsDetailGridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(100)))), ((int)(((byte)(130)))));
            this.alarmItemsDetailGridView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(14)))), ((int)(((byte)(73)))));
            this.alarmItemsDetailGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.alarmItemsDetailGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.alarmItemsDetailGridView.AutoCommitAllRows = false;
            this.alarmItemsDetailGridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.gridColumnItemId,
            this.gridColumnItemText,
            this.gridColumnSource,
            this.gridColumnItemExpression,
            this.gridColumnItemComparerType,
            this.gridColumnItemValue,
            this.gridColumnItemHistory,
            this.gridColumnItemRepeatCount,
            this.gridColumnItemRemoteAckSource,
            this.gridColumnItemRemoteAckExpression,
            this.gridColumnItemSendToAlarmDistributorServer,
            this.gridColumnItemEnabled,
            this.gridColumnItemActions});
            this.alarmItemsDetailGridView.DefaultRelationIndex = 1;
            this.alarmItemsDetailGridView.DetailHeight = 128;
            this.alarmItemsDetailGridView.FireSelectionDoneOnDoubleClick = false;
            this.alarmItemsDetailGridView.GridControl = this.alarmItemsGridControl;
            this.alarmItemsDetailGridView.HandleLayoutInternally = false;
            this.alarmItemsDetailGridView.HorzScrollStep = 16;
            this.alarmItemsDetailGridView.Name = "alarmItemsDetailGridView";
            this.alarmItemsDetailGridView.OptionsDetail.AllowExpandEmptyDetails = true;
            this.alarmItemsDetailGridView.OptionsDetail.SmartDetailHeight = true;
            this.alarmItemsDetailGridView.OptionsView.ColumnAutoWidth = false;
            this.alarmItemsDetailGridView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowForFocusedRow;
            // 
            // gridColumnItemId
            // 
            resources.ApplyResources(this.gridColumnItemId, "gridColumnItemId");
            this.gridColumnItemId.CustomDataType = null;
            this.gridColumnItemId.FieldName = "Id";
            this.gridColumnItemId.Name = "gridColumnItemId";
            this.gridColumnItemId.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            // 
            // gridColumnItemText
            // 
            resources.ApplyResources(this.gridColumnItemText, "gridColumnItemText");
            this.gridColumnItemText.ColumnEdit = this.repositoryItemDynamicTextButtonEditText;
            this.gridColumnItemText.CustomDataType = null;
            this.gridColumnItemText.FieldName = "MessageText";
            this.gridColumnItemText.Name = "gridColumnItemText";
            // 
            // gridColumnSource
            // 
            resources.ApplyResources(this.gridColumnSource, "gridColumnSource");
            this.gridColumnSource.ColumnEdit = this.dataConnectionGridComboboxAlarmItem;
            this.gridColumnSource.CustomDataType = null;
            this.gridColumnSource.FieldName = "Source";
            this.gridColumnSource.Name = "gridColumnSource";
            // 
            // gridColumnItemExpression
            // 
            resources.ApplyResources(this.gridColumnItemExpression, "gridColumnItemExpression");
            this.gridColumnItemExpression.ColumnEdit = this.repositoryItemExpressionButtonEdit1;
            this.gridColumnItemExpression.CustomDataType = null;
            this.gridColumnItemExpression.FieldName = "Expression";
            this.gridColumnItemExpression.Name = "gridColumnItemExpression";
            // 
            // gridColumnItemComparerType
            // 
            resources.ApplyResources(this.gridColumnItemComparerType, "gridColumnItemComparerType");
            this.gridColumnItemComparerType.ColumnEdit = this.repositoryItemImageComboBoxComparerType;
            this.gridColumnItemComparerType.CustomDataType = null;
            this.gridColumnItemComparerType.FieldName = "ComparerType";
            this.gridColumnItemComparerType.Name = "gridColumnItemComparerType";
            // 
            // gridColumnItemValue
            // 
            resources.ApplyResources(this.gridColumnItemValue, "gridColumnItemValue");
            this.gridColumnItemValue.CustomDataType = null;
            this.gridColumnItemValue.FieldName = "Value";
            this.gridColumnItemValue.Name = "gridColumnItemValue";
            // 
            // gridColumnItemHistory
            // 
            resources.ApplyResources(this.gridColumnItemHistory, "gridColumnItemHistory");
            this.gridColumnItemHistory.CustomDataType = null;
            this.gridColumnItemHistory.FieldName = "History";
            this.gridColumnItemHistory.Name = "gridColumnItemHistory";
            // 
            // gridColumnItemRepeatCount
            // 
            resources.ApplyResources(this.gridColumnItemRepeatCount, "gridColumnItemRepeatCount");
            this.gridColumnItemRepeatCount.CustomDataType = null;
            this.gridColumnItemRepeatCount.FieldName = "RepeatCount";
            this.gridColumnItemRepeatCount.Name = "gridColumnItemRepeatCount";
            // 
            // gridColumnItemRemoteAckSource
            // 
            resources.ApplyResources(this.gridColumnItemRemoteAckSource, "gridColumnItemRemoteAckSource");
            this.gridColumnItemRemoteAckSource.ColumnEdit = this.dataConnectionGridComboboxAlarmItem;
            this.gridColumnItemRemoteAckSource.CustomDataType = null;
            this.gridColumnItemRemoteAckSource.FieldName = "RemoteAckSource";
            this.gridColumnItemRemoteAckSource.Name = "gridColumnItemRemoteAckSource";
            // 
            // gridColumnItemRemoteAckExpression
            // 
            resources.ApplyResources(this.gridColumnItemRemoteAckExpression, "gridColumnItemRemoteAckExpression");
            this.gridColumnItemRemoteAckExpression.ColumnEdit = this.repositoryItemAlarmItemRemoteAckExpressionButtonEdit;
            this.gridColumnItemRemoteAckExpression.CustomDataType = null;
            this.gridColumnItemRemoteAckExpression.FieldName = "RemoteAckExpression";
            this.gridColumnItemRemoteAckExpression.Name = "gridColumnItemRemoteAckExpression";
            // 
            // repositoryItemAlarmItemRemoteAckExpressionButtonEdit
            // 
            this.repositoryItemAlarmItemRemoteAckExpressionButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemAlarmItemRemoteAckExpressionButtonEdit.Name = "repositoryItemAlarmItemRemoteAckExpressionButtonEdit";
            this.repositoryItemAlarmItemRemoteAckExpressionButtonEdit.Validating += this.OnExpressionEditValidating;
            // 
            // gridColumnItemSendToAlarmDistributorServer
            // 
            resources.ApplyResources(this.gridColumnItemSendToAlarmDistributorServer, "gridColumnItemSendToAlarmDistributorServer");
            this.gridColumnItemSendToAlarmDistributorServer.CustomDataType = null;
            this.gridColumnItemSendToAlarmDistributorServer.FieldName = "SendToAlarmDistributorServer";
            this.gridColumnItemSendToAlarmDistributorServer.Name = "gridColumnItemSendToAlarmDistributorServer";
            // 
            // gridColumnItemEnabled
            // 
            resources.ApplyResources(this.gridColumnItemEnabled, "gridColumnItemEnabled");
            this.gridColumnItemEnabled.CustomDataType = null;
            this.gridColumnItemEnabled.FieldName = "Enabled";
            this.gridColumnItemEnabled.Name = "gridColumnItemEnabled";
            // 
            // gridColumnItemActions
            // 
            resources.ApplyResources(this.gridColumnItemActions, "gridColumnItemActions");
            this.gridColumnItemActions.ColumnEdit = this.repositoryItemActionButtonEditAlarmItem;
            this.gridColumnItemActions.CustomDataType = null;
            this.gridColumnItemActions.FieldName = "Actions";
            this.gridColumnItemActions.Name = "gridColumnItemActions";
            // 
            // alarmItemsGridControl
            // 
            this.alarmItemsGridControl.AllowAddNewRow = true;
            this.alarmItemsGridControl.AllowDeleteRow = true;
            this.alarmItemsGridControl.AllowEditRow = true;
            this.alarmItemsGridControl.AutoCommitAllRows = false;
            this.alarmItemsGridControl.DesignerLoaderHost = null;
            resources.ApplyResources(this.alarmItemsGridControl, "alarmItemsGridControl");
            this.alarmItemsGridControl.EmbeddedNavigator.Name = "";
            gridLevelNode1.LevelTemplate = this.alarmItemsDetailGridView;
            gridLevelNode1.RelationName = "Level1";
            this.alarmItemsGridControl.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.alarmItemsGridControl.MainView = this.alarmItemsGridView;
            this.alarmItemsGridControl.Name = "alarmItemsGridControl";
            this.alarmItemsGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.dataConnectionGridComboboxAlarmItem,
            this.repositoryItemExpressionButtonEdit1,
            this.repositoryItemImageComboBoxComparerType,
            this.repositoryItemActionButtonEditAlarmItem,
            this.repositoryItemDynamicTextButtonEditText,
            this.alarmItemTextIdBrowserContainerEdit});
            this.alarmItemsGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.alarmItemsGridView,
            this.alarmItemsDetailGridView});
            this.alarmItemsGridControl.Load += this.OnAlarmItemsGridControlLoad;
            // 
            // alarmItemTextIdBrowserContainerEdit
            // 
            resources.ApplyResources(this.alarmItemTextIdBrowserContainerEdit, "alarmItemTextIdBrowserContainerEdit");
            this.alarmItemTextIdBrowserContainerEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.alarmItemTextIdBrowserContainerEdit.Name = "alarmItemTextIdBrowserContainerEdit";
            // 
            // alarmGroupTextIdBrowserContainerEdit
            // 
            resources.ApplyResources(this.alarmGroupTextIdBrowserContainerEdit, "alarmGroupTextIdBrowserContainerEdit");
            this.alarmGroupTextIdBrowserContainerEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.alarmGroupTextIdBrowserContainerEdit.Name = "alarmGroupTextIdBrowserContainerEdit";
            // 
            // alarmItemsGridView
            // 
            this.alarmItemsGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.alarmItemsGridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.alarmItemsGridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.alarmItemsGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.alarmItemsGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.alarmItemsGridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(14)))), ((int)(((byte)(73)))));
            this.alarmItemsGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.alarmItemsGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.alarmItemsGridView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(14)))), ((int)(((byte)(73)))));
            this.alarmItemsGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.alarmItemsGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.alarmItemsGridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(100)))), ((int)(((byte)(130)))));
            this.alarmItemsGridView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(14)))), ((int)(((byte)(73)))));
            this.alarmItemsGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.alarmItemsGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.alarmItemsGridView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gridBandMain});
            this.alarmItemsGridView.FireSelectionDoneOnDoubleClick = false;
            this.alarmItemsGridView.GridControl = this.alarmItemsGridControl;
            this.alarmItemsGridView.HorzScrollStep = 16;
            this.alarmItemsGridView.Name = "alarmItemsGridView";
            // 
            // gridBandMain
            // 
            resources.ApplyResources(this.gridBandMain, "gridBandMain");
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedTabPage = this.tabPageAlarmItems;
            this.tabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabPageAlarmItems,
            this.tabPageAlarmGroups});
            this.tabControl.Click += this.OnTabControlClick;
            // 
            // tabPageAlarmItems
            // 
            this.tabPageAlarmItems.Controls.Add(this.alarmItemsGridControl);
            this.tabPageAlarmItems.Controls.Add(this.DesignerAlarmItems);
            this.tabPageAlarmItems.Name = "tabPageAlarmItems";
            resources.ApplyResources(this.tabPageAlarmItems, "tabPageAlarmItems");
            // 
            // DesignerAlarmItems
            // 
            resources.ApplyResources(this.DesignerAlarmItems, "DesignerAlarmItems");
            this.DesignerAlarmItems.DesignerBase = null;
            this.DesignerAlarmItems.DesignerViewSerializationManager = null;
            this.DesignerAlarmItems.GridControl = this.alarmItemsGridControl;
            this.DesignerAlarmItems.Name = "DesignerAlarmItems";
            this.DesignerAlarmItems.ShowExtraButton = false;
            this.DesignerAlarmItems.ShowImportExportButtons = false;
            this.DesignerAlarmItems.ShowSettingsButton = false;
            // 
            // tabPageAlarmGroups
            // 
            this.tabPageAlarmGroups.Controls.Add(this.alarmGroupsGridControl);
            this.tabPageAlarmGroups.Controls.Add(this.DesignerAlarmGroups);
            this.tabPageAlarmGroups.Name = "tabPageAlarmGroups";
            resources.ApplyResources(this.tabPageAlarmGroups, "tabPageAlarmGroups");
            // 
            // alarmGroupsGridControl
            // 
            this.alarmGroupsGridControl.AllowAddNewRow = true;
            this.alarmGroupsGridControl.AllowDeleteRow = true;
            this.alarmGroupsGridControl.AllowEditRow = true;
            this.alarmGroupsGridControl.AutoCommitAllRows = true;
            this.alarmGroupsGridControl.DesignerLoaderHost = null;
            resources.ApplyResources(this.alarmGroupsGridControl, "alarmGroupsGridControl");
            this.alarmGroupsGridControl.EmbeddedNavigator.Buttons.Append.Enabled = false;
            this.alarmGroupsGridControl.EmbeddedNavigator.Name = "";
            this.alarmGroupsGridControl.MainView = this.alarmGroupsGridView;
            this.alarmGroupsGridControl.Name = "alarmGroupsGridControl";
            this.alarmGroupsGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.dataConnectionGridComboboxAlarmGroup,
            this.repositoryItemColorEdit,
            this.repositoryItemActionButtonEditAlarmGroup,
            this.alarmGroupTextIdBrowserContainerEdit});
            this.alarmGroupsGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.alarmGroupsGridView});
            // 
            // alarmGroupsGridView
            // 
            this.alarmGroupsGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.alarmGroupsGridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.alarmGroupsGridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.alarmGroupsGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.alarmGroupsGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.alarmGroupsGridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(14)))), ((int)(((byte)(73)))));
            this.alarmGroupsGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.alarmGroupsGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.alarmGroupsGridView.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(14)))), ((int)(((byte)(73)))));
            this.alarmGroupsGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.alarmGroupsGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.alarmGroupsGridView.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(100)))), ((int)(((byte)(130)))));
            this.alarmGroupsGridView.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(14)))), ((int)(((byte)(73)))));
            this.alarmGroupsGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            this.alarmGroupsGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            this.alarmGroupsGridView.AutoCommitAllRows = false;
            this.alarmGroupsGridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.gridColumnGroupName,
            this.gridColumnGroupText,
            this.gridColumnGroupActiveForeColor,
            this.gridColumnGroupActiveBackColor,
            this.gridColumnGroupInactiveForeColor,
            this.gridColumnGroupInactiveBackColor,
            this.gridColumnGroupAcknowledgedForeColor,
            this.gridColumnGroupAcknowledgedBackColor,
            this.gridColumnGroupNormalForeColor,
            this.gridColumnGroupNormalBackColor,
            this.gridColumnGroupRemoteAckSource,
            this.gridColumnGroupRemoteAckExpression,
            this.gridColumnGroupSendToAlarmDistributorServer,
            this.gridColumnGroupActions});
            this.alarmGroupsGridView.FireSelectionDoneOnDoubleClick = false;
            this.alarmGroupsGridView.GridControl = this.alarmGroupsGridControl;
            this.alarmGroupsGridView.HandleLayoutInternally = false;
            this.alarmGroupsGridView.HorzScrollStep = 16;
            this.alarmGroupsGridView.Name = "alarmGroupsGridView";
            this.alarmGroupsGridView.OptionsDetail.EnableMasterViewMode = false;
            this.alarmGroupsGridView.OptionsView.ColumnAutoWidth = false;
            this.alarmGroupsGridView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowForFocusedRow;
            // 
            // gridColumnGroupName
            // 
            resources.ApplyResources(this.gridColumnGroupName, "gridColumnGroupName");
            this.gridColumnGroupName.CustomDataType = null;
            this.gridColumnGroupName.FieldName = "Name";
            this.gridColumnGroupName.Name = "gridColumnGroupName";
            this.gridColumnGroupName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            // 
            // gridColumnGroupText
            // 
            resources.ApplyResources(this.gridColumnGroupText, "gridColumnGroupText");
            this.gridColumnGroupText.CustomDataType = null;
            this.gridColumnGroupText.FieldName = "Text";
            this.gridColumnGroupText.Name = "gridColumnGroupText";
            // 
            // gridColumnGroupActiveForeColor
            // 
            resources.ApplyResources(this.gridColumnGroupActiveForeColor, "gridColumnGroupActiveForeColor");
            this.gridColumnGroupActiveForeColor.ColumnEdit = this.repositoryItemColorEdit;
            this.gridColumnGroupActiveForeColor.CustomDataType = null;
            this.gridColumnGroupActiveForeColor.FieldName = "ActiveForeColor";
            this.gridColumnGroupActiveForeColor.Name = "gridColumnGroupActiveForeColor";
            // 
            // repositoryItemColorEdit
            // 
            resources.ApplyResources(this.repositoryItemColorEdit, "repositoryItemColorEdit");
            this.repositoryItemColorEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemColorEdit.CloseOnOuterMouseClick = false;
            this.repositoryItemColorEdit.Name = "repositoryItemColorEdit";
            this.repositoryItemColorEdit.PopupSizeable = false;
            // 
            // gridColumnGroupActiveBackColor
            // 
            resources.ApplyResources(this.gridColumnGroupActiveBackColor, "gridColumnGroupActiveBackColor");
            this.gridColumnGroupActiveBackColor.ColumnEdit = this.repositoryItemColorEdit;
            this.gridColumnGroupActiveBackColor.CustomDataType = null;
            this.gridColumnGroupActiveBackColor.FieldName = "ActiveBackColor";
            this.gridColumnGroupActiveBackColor.Name = "gridColumnGroupActiveBackColor";
            // 
            // gridColumnGroupInactiveForeColor
            // 
            resources.ApplyResources(this.gridColumnGroupInactiveForeColor, "gridColumnGroupInactiveForeColor");
            this.gridColumnGroupInactiveForeColor.ColumnEdit = this.repositoryItemColorEdit;
            this.gridColumnGroupInactiveForeColor.CustomDataType = null;
            this.gridColumnGroupInactiveForeColor.FieldName = "InactiveForeColor";
            this.gridColumnGroupInactiveForeColor.Name = "gridColumnGroupInactiveForeColor";
            // 
            // gridColumnGroupInactiveBackColor
            // 
            resources.ApplyResources(this.gridColumnGroupInactiveBackColor, "gridColumnGroupInactiveBackColor");
            this.gridColumnGroupInactiveBackColor.ColumnEdit = this.repositoryItemColorEdit;
            this.gridColumnGroupInactiveBackColor.CustomDataType = null;
            this.gridColumnGroupInactiveBackColor.FieldName = "InactiveBackColor";
            this.gridColumnGroupInactiveBackColor.Name = "gridColumnGroupInactiveBackColor";
            // 
            // gridColumnGroupAcknowledgedForeColor
            // 
            resources.ApplyResources(this.gridColumnGroupAcknowledgedForeColor, "gridColumnGroupAcknowledgedForeColor");
            this.gridColumnGroupAcknowledgedForeColor.ColumnEdit = this.repositoryItemColorEdit;
            this.gridColumnGroupAcknowledgedForeColor.CustomDataType = null;
            this.gridColumnGroupAcknowledgedForeColor.FieldName = "AcknowledgedForeColor";
            this.gridColumnGroupAcknowledgedForeColor.Name = "gridColumnGroupAcknowledgedForeColor";
            // 
            // gridColumnGroupAcknowledgedBackColor
            // 
            resources.ApplyResources(this.gridColumnGroupAcknowledgedBackColor, "gridColumnGroupAcknowledgedBackColor");
            this.gridColumnGroupAcknowledgedBackColor.ColumnEdit = this.repositoryItemColorEdit;
            this.gridColumnGroupAcknowledgedBackColor.CustomDataType = null;
            this.gridColumnGroupAcknowledgedBackColor.FieldName = "AcknowledgedBackColor";
            this.gridColumnGroupAcknowledgedBackColor.Name = "gridColumnGroupAcknowledgedBackColor";
            // 
            // gridColumnGroupNormalForeColor
            // 
            resources.ApplyResources(this.gridColumnGroupNormalForeColor, "gridColumnGroupNormalForeColor");
            this.gridColumnGroupNormalForeColor.ColumnEdit = this.repositoryItemColorEdit;
            this.gridColumnGroupNormalForeColor.CustomDataType = null;
            this.gridColumnGroupNormalForeColor.FieldName = "NormalForeColor";
            this.gridColumnGroupNormalForeColor.Name = "gridColumnGroupNormalForeColor";
            // 
            // gridColumnGroupNormalBackColor
            // 
            resources.ApplyResources(this.gridColumnGroupNormalBackColor, "gridColumnGroupNormalBackColor");
            this.gridColumnGroupNormalBackColor.ColumnEdit = this.repositoryItemColorEdit;
            this.gridColumnGroupNormalBackColor.CustomDataType = null;
            this.gridColumnGroupNormalBackColor.FieldName = "NormalBackColor";
            this.gridColumnGroupNormalBackColor.Name = "gridColumnGroupNormalBackColor";
            // 
            // gridColumnGroupRemoteAckSource
            // 
            resources.ApplyResources(this.gridColumnGroupRemoteAckSource, "gridColumnGroupRemoteAckSource");
            this.gridColumnGroupRemoteAckSource.ColumnEdit = this.dataConnectionGridComboboxAlarmGroup;
            this.gridColumnGroupRemoteAckSource.CustomDataType = null;
            this.gridColumnGroupRemoteAckSource.FieldName = "RemoteAckSource";
            this.gridColumnGroupRemoteAckSource.Name = "gridColumnGroupRemoteAckSource";
            // 
            // gridColumnGroupRemoteAckExpression
            // 
            resources.ApplyResources(this.gridColumnGroupRemoteAckExpression, "gridColumnGroupRemoteAckExpression");
            this.gridColumnGroupRemoteAckExpression.ColumnEdit = this.repositoryItemAlarmGroupRemoteAckExpressionButtonEdit;
            this.gridColumnGroupRemoteAckExpression.CustomDataType = null;
            this.gridColumnGroupRemoteAckExpression.FieldName = "RemoteAckExpression";
            this.gridColumnGroupRemoteAckExpression.Name = "gridColumnGroupRemoteAckExpression";
            // 
            // repositoryItemAlarmGroupRemoteAckExpressionButtonEdit
            // 
            this.repositoryItemAlarmGroupRemoteAckExpressionButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemAlarmGroupRemoteAckExpressionButtonEdit.Name = "repositoryItemAlarmGroupRemoteAckExpressionButtonEdit";
            this.repositoryItemAlarmGroupRemoteAckExpressionButtonEdit.Validating += this.OnExpressionEditValidating;
            // 
            // dataConnectionGridComboboxAlarmGroup
            // 
            resources.ApplyResources(this.dataConnectionGridComboboxAlarmGroup, "dataConnectionGridComboboxAlarmGroup");
            this.dataConnectionGridComboboxAlarmGroup.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dataConnectionGridComboboxAlarmGroup.CloseOnLostFocus = false;
            this.dataConnectionGridComboboxAlarmGroup.CloseOnOuterMouseClick = false;
            this.dataConnectionGridComboboxAlarmGroup.Name = "dataConnectionGridComboboxAlarmGroup";
            this.dataConnectionGridComboboxAlarmGroup.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.dataConnectionGridComboboxAlarmGroup.DataSourcesObserver = this.globallyAvailableDataSourcesObserver1;
            // 
            // gridColumnGroupSendToAlarmDistributorServer
            // 
            resources.ApplyResources(this.gridColumnGroupSendToAlarmDistributorServer, "gridColumnGroupSendToAlarmDistributorServer");
            this.gridColumnGroupSendToAlarmDistributorServer.CustomDataType = null;
            this.gridColumnGroupSendToAlarmDistributorServer.FieldName = "SendToAlarmDistributorServer";
            this.gridColumnGroupSendToAlarmDistributorServer.Name = "gridColumnGroupSendToAlarmDistributorServer";
            // 
            // gridColumnGroupActions
            // 
            resources.ApplyResources(this.gridColumnGroupActions, "gridColumnGroupActions");
            this.gridColumnGroupActions.ColumnEdit = this.repositoryItemActionButtonEditAlarmGroup;
            this.gridColumnGroupActions.CustomDataType = null;
            this.gridColumnGroupActions.FieldName = "Actions";
            this.gridColumnGroupActions.Name = "gridColumnGroupActions";
            // 
            // repositoryItemActionButtonEditAlarmGroup
            // 
            resources.ApplyResources(this.repositoryItemActionButtonEditAlarmGroup, "repositoryItemActionButtonEditAlarmGroup");
            this.repositoryItemActionButtonEditAlarmGroup.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemActionButtonEditAlarmGroup.Name = "repositoryItemActionButtonEditAlarmGroup";
            this.repositoryItemActionButtonEditAlarmGroup.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // DesignerAlarmGroups
            // 
            resources.ApplyResources(this.DesignerAlarmGroups, "DesignerAlarmGroups");
            this.DesignerAlarmGroups.DesignerBase = null;
            this.DesignerAlarmGroups.DesignerViewSerializationManager = null;
            this.DesignerAlarmGroups.GridControl = this.alarmGroupsGridControl;
            this.DesignerAlarmGroups.Name = "DesignerAlarmGroups";
            this.DesignerAlarmGroups.ShowExtraButton = false;
            this.DesignerAlarmGroups.ShowImportExportButtons = false;
            this.DesignerAlarmGroups.ShowSettingsButton = false;
            // 
            // Designer_AlarmServer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Name = "Designer_AlarmServer";
            this.Controls.SetChildIndex(this.tabControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDynamicTextButtonEditText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataConnectionGridComboboxAlarmItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemExpressionButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxComparerType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemActionButtonEditAlarmItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmItemsDetailGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmItemsGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmItemsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPageAlarmItems.ResumeLayout(false);
            this.tabPageAlarmItems.PerformLayout();
            this.tabPageAlarmGroups.ResumeLayout(false);
            this.tabPageAlarmGroups.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.alarmGroupsGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmGroupsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataConnectionGridComboboxAlarmGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemActionButtonEditAlarmGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmItemTextIdBrowserContainerEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmGroupTextIdBrowserContainerEdit)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTab.XtraTabControl tabControl;
        private DevExpress.XtraTab.XtraTabPage tabPageAlarmItems;
        private DevExpress.XtraTab.XtraTabPage tabPageAlarmGroups;
        private Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl DesignerAlarmItems;
        private Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl DesignerAlarmGroups;
        private Peldevio.ApplicationFramework.Controls.Grid.EmptyFromStartGridControl alarmGroupsGridControl;
        private Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers.GloballyAvailableDataSourcesObserver globallyAvailableDataSourcesObserver1;
        private Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.DataConnectionGridCombobox dataConnectionGridComboboxAlarmGroup;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBoxComparerType;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioRepositoryColorEdit repositoryItemColorEdit;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView alarmItemsDetailGridView;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemText;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemValue;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemId;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnSource;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemExpression;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemHistory;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemComparerType;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemRepeatCount;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemRemoteAckSource;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemRemoteAckExpression;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemEnabled;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView alarmGroupsGridView;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupName;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupActiveForeColor;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupActiveBackColor;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupInactiveForeColor;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupInactiveBackColor;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupAcknowledgedForeColor;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupAcknowledgedBackColor;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupNormalForeColor;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupNormalBackColor;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupRemoteAckSource;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupRemoteAckExpression;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemSendToAlarmDistributorServer;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupSendToAlarmDistributorServer;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupText;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnItemActions;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn gridColumnGroupActions;
        private Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemActionButtonEdit repositoryItemActionButtonEditAlarmGroup;
        private Peldevio.ApplicationFramework.Controls.Grid.EmptyFromStartGridControl alarmItemsGridControl;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView alarmItemsGridView;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBandMain;
        private Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemDynamicTextButtonEdit repositoryItemDynamicTextButtonEditText;
        private Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.DataConnectionGridCombobox dataConnectionGridComboboxAlarmItem;
        private Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemExpressionButtonEdit repositoryItemExpressionButtonEdit1;
        private Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemAlarmItemRemoteAckExpressionButtonEdit repositoryItemAlarmItemRemoteAckExpressionButtonEdit;
        private Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemAlarmGroupRemoteAckExpressionButtonEdit repositoryItemAlarmGroupRemoteAckExpressionButtonEdit;
        private Peldevio.ApplicationFramework.Controls.Grid.Editors.RepositoryItemActionButtonEdit repositoryItemActionButtonEditAlarmItem;
        private Peldevio.ApplicationFramework.Controls.TextIdBrowser.AlarmItemTextIdBrowserContainerEdit alarmItemTextIdBrowserContainerEdit;
        private Peldevio.ApplicationFramework.Controls.TextIdBrowser.TextIdBrowserContainerEdit alarmGroupTextIdBrowserContainerEdit;
    }
}
