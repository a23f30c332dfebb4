using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.OpcUaClient;
using DataSourceType = Peldevio.ApplicationFramework.Interfaces.DataSourceType;
using Peldevio.ApplicationFramework.Controls.Features;
using Core.Api.Utilities;
using Core.Api.Feature;
using System.Windows;
using DevExpress.XtraGrid;
using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Layout;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress;
using DevExpress.XtraGrid.Views.Base;
using Peldevio.ApplicationFramework.Tools.OpcClient.Features;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TagsControl : MultiControllersDesignerPageControl
    {
        /// <summary>
        /// 페이지 초기화.
        /// </summary>
        private void Initialize()
        {
            // DataSource is set before DataMember so that "GlobalDataItems" is resolved against
            // the GlobalController.
            bindingSource.DataSource = GlobalController;
            (GlobalController as GlobalController).GlobalDataItems.ItemDeleting += OnGlobalDataItemsItemDeleting;
            // AllowNew plus the AddingNew handler lets the grid's new row create a full
            // GlobalDataItem with a default poll group rather than a bare object.
            bindingSource.AllowNew = true;
            bindingSource.AddingNew += OnDevExpressGridBindingSourceAddingNew;
            bindingSource.DataMember = "GlobalDataItems";
        }

        /// <summary>
        /// 태그 컨트롤 갱신 Event Handler.
        /// </summary>
        /// <param name="sender">이벤트 발생.</param>
        /// <param name="e">이벤트 인수.</param>
        private void OnRefreshTagsControl(object sender, EventArgs e)
        {
            RefreshDevExpressGridBindingSource();
        }

        /// <summary>
        /// 데이터 소스 바인딩 객체의 AddNew 이벤트 핸들러.
        /// </summary>
        /// <param name="sender">이벤트 발생.</param>
        /// <param name="e">이벤트 인수.</param>
        private void OnDevExpressGridBindingSourceAddingNew(object sender, AddingNewEventArgs e)
        {
            // Without a designer no data item can be created, so NewObject stays unset and the
            // binding source falls back to its own handling.
            if (Designer == null)
            {
                return;
            }
            var data = Designer.CreateDataItem<GlobalDataItem>() as GlobalDataItem;
            // Only poll group filters marked active take part; with none active, every poll group
            // stays a candidate.
            var getFilters = _pollGroupServiceIde.Value.PollGroupFilter.Filters.Where(item => item.IsActive == true);
            if (data != null)
            {
                // With the feature activated the last matching poll group becomes the default for
                // a new tag, otherwise the first; if none match, the tag gets a null poll group.
                var poll = _featureSecurityServiceIde.Value.IsActivated<LastPollGroupDefaultFeature>() == true ?
                    GlobalController.PollGroups.WhereAll(getFilters.Select(item => item.Filter)).LastOrDefault() :
                    GlobalController.PollGroups.WhereAll(getFilters.Select(item => item.Filter)).FirstOrDefault();
                data.PollGroup = poll;
            }
            // NewObject is set even when Designer.CreateDataItem returned something that isn't a
            // GlobalDataItem, in which case the binding source receives null.
            e.NewObject = data;
            designerViewControl.ShowSyncButton = IsUnsynChangedValuesInGlobalContrller();
        }

        /// <summary>
        /// 데이터 아이템 삭제 Event Handler.
        /// </summary>
        /// <param name="sender">이벤트 발생.</param>
        /// <param name="e">이벤트 인수.</param>
        private void OnGlobalDataItemsItemDeleting(object sender, ItemEventArgs<IGlobalDataItem> e)
        {
            // The property is looked up by name through TypeDescriptor, so items that have no
            // RelationalExpression property are left untouched.
            var propRelationalExps = TypeDescriptor.GetProperties(e.Item)["RelationalExpression"];
            if (propRelationalExps == null)
            {
                return;
            }
            // Clears the item's relational expression before the item is removed from the global
            // data items.
            propRelationalExps.SetValue(e.Item, null);         
        }

        /// <summary>
        /// Editor 초기화 Event Handler.
        /// </summary>
        /// <param name="sender">이벤트 발생.</param>
        /// <param name="e">이벤트 인수.</param>
        private void OnDevExpressPositionCombobox(object sender, EventArgs e)
        {
            // The focused column's caption is taken as the controller name, so the position combo
            // box edits values for the server column under the cursor.
            m_aliasComboBox.ControllerName = bandedGridView.FocusedColumn.Caption;
        }

        private void OnGlobalControllerListChanged(object sender, ListChangedEventArgs e)
        {
            // Only additions and deletions change the set of tags and columns; edits, moves and
            // resets return without a refresh.
            if (e.ListChangedType != ListChangedType.ItemAdded && e.ListChangedType != ListChangedType.ItemDeleted)
            {
                return;
            }

            RefreshDevExpressGridBindingSource();
        }

        /// <summary>
        /// 설계자와 연결된 데이터 아티템(컨트롤러, 유니트 및 파이프) 추가.
        /// </summary>
        /// <param name="controller">추가된 데이터 아이템.</param>
        protected override void OnControllerAdded(IDataSourceContainer controller)
        {
            base.OnControllerAdded(controller);

            // The column is shown before the bindings are reset so that the refreshed grid already
            // binds the new server column.
            ShowControllerColumn(controller);
            RefreshDevExpressGridBindingSource();
            SetExportButtons();
            CreateConvertToOpcUaServerItem(controller);
        }

        /// <summary>
        /// 설계자와 연결된 데이터 아티템(컨트롤러, 유니트 및 파이프) 삭제.
        /// </summary>
        /// <param name="controller">삭제 예정인 데이터 아이템.</param>
        protected override void OnControllerDeleting(IDataSourceContainer controller)
        {
            base.OnControllerDeleting(controller);
            // The controller's buttons are removed while the controller still exists, before base
            // deletion finishes in OnControllerDeleted.
            RemoveButtonFromDataSourceContainerIfItGetsDeleted(controller);
        }

        /// <summary>
        /// 설계자와 연결된 데이터 아티템(컨트롤러, 유니트 및 파이프) 삭제 후 Event Handler.
        /// </summary>
        protected override void OnControllerDeleted()
        {

            base.OnControllerDeleted();

            RefreshDevExpressGridBindingSource();
            SetExportButtons();
        }

        /// <summary>
        /// 인자에서 전달된 신규 이름으로 데이터 아이템 이름을 변경한다.
        /// </summary>
        /// <param name="controller">대상 데이터 아이템.</param>
        /// <param name="oldName">아이템의 기존 이름.</param>
        /// <param name="newName">아이템의 신규 이름</param>
        protected override void OnControllerRenamed(IDataSourceContainer controller, string oldName, string newName)
        {
            base.OnControllerRenamed(controller, oldName, newName);

            // The controller's buttons take the new name and caption before the menus and bindings are
            // rebuilt.
            UpdateButtonNameAndTagIfDataSourceNameChanges(oldName, newName);
            SetExportButtons();
            RefreshDevExpressGridBindingSource();
        }

        /// <summary>
        /// 속성값 변경 이벤트 Event Handler.
        /// </summary>
        /// <param name="controller">대상 데이터 아이템.</param>
        /// <param name="propertyDescriptor">속성 값.</param>
        protected override void OnControllerPropertyChanged(IDataSourceContainer controller,
            PropertyDescriptor propertyDescriptor)
        {
            base.OnControllerPropertyChanged(controller, propertyDescriptor);
            // Only a change to the data source type (the column's kind) rebuilds the column; every
            // other property change stops after the base handling.
            if (propertyDescriptor.Name != DataSourceTypePropertyName)
            {
                return;
            }

            RefreshBindingSource(controller);
        }

        /// <summary>
        /// Event Handler of Checking Scaling Columns.
        /// </summary>
        /// <param name="sender">이벤트 발생자.</param>
        /// <param name="e">이벤트 인수.</param>
        private void OnCheckScalingColumns(object sender, EventArgs e)
        {
            ApplicationFrameworkSettingsCF.ShowScalingColumns = m_checkBox1.Checked;
        }

        /// <summary>
        /// Event Handler of Checking DataExchange Columns.
        /// </summary>
        /// <param name="sender">이벤트 발생자.</param>
        /// <param name="e">이벤트 인수.</param>
        private void OnCheckDataExchangeColumns(object sender, EventArgs e)
        {
            ApplicationFrameworkSettingsCF.ShowDataExchangeColumns = m_checkBox2.Checked;
        }

        /// <summary>
        /// Event Handler of Checking Others Columns.
        /// </summary>
        /// <param name="sender">이벤트 발생자.</param>
        /// <param name="e">이벤트 인수.</param>
        private void OnCheckOthersColumns(object sender, EventArgs e)
        {
            ApplicationFrameworkSettingsCF.ShowOthersColumns = m_checkBox3.Checked;
        }

        /// <summary>
        /// 인자로 전달된 이벤트를 처리하며, 
        /// 값이 일치하지 않으면 다시 일치시키는 Event Handler.
        /// </summary>
        /// <param name="sender">이벤트 발생자.</param>
        /// <param name="e">이벤트 인수.</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Pushes the stored option values back into the check boxes so the two sides stay
            // equal whichever one changed.
            m_checkBox1.Checked = ApplicationFrameworkSettingsCF.ShowScalingColumns;
            m_checkBox2.Checked = ApplicationFrameworkSettingsCF.ShowDataExchangeColumns;
            m_checkBox3.Checked = ApplicationFrameworkSettingsCF.ShowOthersColumns;
        }

        /// <summary>
        /// 배경 색상 재표시
        /// </summary>
        private void RefreshCellBackColor()
        {
            // Alpha 50 gives a light translucent shade; alpha 0 leaves the cell transparent, so
            // columns alternate shaded and plain starting with the first.
            Color c = Color.FromArgb(50, Color.LightGray);
            Color c1 = Color.FromArgb(0, Color.Black);
            int cnt = 0;
            foreach (GridColumn column in gridColumns)
            {
                if (cnt % 2 == 0)
                {
                    column.AppearanceCell.BackColor = c;
                }
                else
                {
                    column.AppearanceCell.BackColor = c1;
                }
                ++cnt;
            }
        }

        /// <summary>
        /// 인자로 전달된 컨트롤러의 컬럼을 다시 생성하고 원래 위치로 이동한다.
        /// </summary>
        /// <param name="controller">대상 컨트롤러.</param>
        private void RefreshBindingSource(IDataSourceContainer controller)
        {
            // Captures the column's slot in the band before it is deleted and rebuilt, so the
            // recreated column can be put back where it was instead of being appended at the end.
            var moduleControllerNameCaptionItem = FindControllerColumn(controller.Name) as DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn;
            int index = default;
            index = tagsBand.Columns.IndexOf(moduleControllerNameCaptionItem);
            // Deleting and then re-adding the controller recreates its column from scratch; the
            // data source type change is picked up only through this rebuild.
            OnControllerDeleting(controller);
            OnControllerAdded(controller);
            moduleControllerNameCaptionItem =
                FindControllerColumn(controller.Name) as BandedGridColumn;
            // The column found by name is the new instance, so the old reference can't be reused;
            // MoveTo restores the original index saved above.
            tagsBand.Columns.MoveTo(index, moduleControllerNameCaptionItem);
        }

        /// <summary>
        ///  신규 컨트롤러 추가에 필요한 설계 컨트롤 색인.
        /// </summary>
        /// <param name="controller">대상 컨트롤러.</param>
        protected override GridColumn CreateColumn(IDataSourceContainer controller)
        {
            DataSourceType dataSourceType = controller.DataSourceType;
            switch (dataSourceType)
            {
                case DataSourceType.Module:
                    // Modules get a classic server column bound to the position combo box, units
                    // get a UA server column tied to the controller, and any other type gets a
                    // plain controller column.
                    return new OpcClassicServerColumn(tagsBand, m_aliasComboBox);
                case DataSourceType.Unit:
                    return new OpcUaServerColumn(tagsBand, null, controller);
                default:
                    return new ControllerColumn(tagsBand, null);
            }
        }

        /// <summary>
        /// 새로 생성된 컨트롤에 대해 기본 속성 표시.
        /// </summary>
        protected override void AddedControllerColumn(GridColumn column)
        {
            column.SortMode = DevExpress.XtraGrid.ColumnSortMode.Default;
            // The colours are applied before the new column is added to gridColumns, so the new
            // column gets its shading only on the next refresh.
            RefreshCellBackColor();
            gridColumns.Add(column);
        }

        /// <summary>
        /// 데이터 아이템 삭제 이벤트 핸들러.
        /// </summary>
        protected override void DeletingControllerColumn(GridColumn column)
        {
            gridColumns.Remove(column);
            // The remaining columns are recoloured after the removal so the alternation closes the
            // gap left by the deleted column.
            RefreshCellBackColor();
        }

        /// <summary>
        /// 바인딩된 비주얼 설계 컨트롤 및 Datasource 표시 갱신.
        /// </summary>
        private void RefreshDevExpressGridBindingSource()
        {
            bindingSource.ResetBindings(true);
        }

        /// <summary>
        /// 컨텍스트 메뉴에서 사용할 버튼 생성
        /// </summary>
        /// <param name="controller">대상 컨트롤러.</param>
        /// <param name="itemManager">컨트롤 관리자.</param>
        /// <param name="text">메뉴 텍스트.</param>
        /// <param name="tag">버튼 캡션.</param>
        /// <returns>생성된 버튼 아이템.</returns>
        private BarButtonItem CreateButtonItem(IDataSourceContainer controller, BarManager itemManager, string text, string tag)
        {
            var tempName = text;
            if (controller != null)
            {
                // With a controller the button name carries its name, e.g. text "Convert" and
                // controller "PLC1" give "Convert PLC1"; without one the name is only the text.
                tempName = $"{text} {controller.Name}";
            }
            var button = new BarButtonItem(itemManager, tag) { Name = tempName };
            if (controller != null)
            {
                // Only buttons tied to a controller get a tag, which records the controller name
                // for later lookup as a name caption button.
                button.Tag = new ButtonTag(controller.Name, ButtonType.NAME_CAPTION);
            }
            return button;
        }
    }
}
