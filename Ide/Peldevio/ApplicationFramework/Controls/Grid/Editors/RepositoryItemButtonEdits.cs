using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Grid.Editors
{
    /// <summary>The cell editor of an actions column: shows the names of the cell's actions.</summary>
    public class RepositoryItemActionButtonEdit : RepositoryItemButtonEdit
    {
        public override string GetDisplayText(object value)
        {
            return value is IEnumerable<IAction> actions
                ? base.GetDisplayText(string.Join(", ", actions.Where(action => action != null).Select(action => action.Name)))
                : base.GetDisplayText(value);
        }
    }

    /// <summary>
    /// The cell editor of a column naming an expression: its button lists the project's expressions
    /// (and none) and writes the name chosen into the focused cell.
    /// </summary>
    public class RepositoryItemExpressionButtonEdit : RepositoryItemButtonEdit
    {
        /// <summary>The names of the expressions that may be chosen.</summary>
        protected virtual IEnumerable<string> ExpressionNames
        {
            get
            {
                var service = ServiceContainerCF.GetServiceSafe<IExpressionsService>();
                return service?.AllGlobalExpressions.Select(expression => expression.Name) ?? Enumerable.Empty<string>();
            }
        }

        public override void PerformClick(object editor, EditorButton button)
        {
            base.PerformClick(editor, button);
            if (!(editor is ColumnView view) || ReadOnly || view.FocusedColumn == null || !view.IsValidRowHandle(view.FocusedRowHandle))
            {
                return;
            }

            int rowHandle = view.FocusedRowHandle;
            var column = view.FocusedColumn;
            var menu = new ContextMenuStrip();
            menu.Items.Add(string.Empty, null, (s, e) => view.SetRowCellValue(rowHandle, column, string.Empty));
            foreach (var name in ExpressionNames.OrderBy(name => name))
            {
                menu.Items.Add(name, null, (s, e) => view.SetRowCellValue(rowHandle, column, name));
            }

            menu.Show(Cursor.Position);
        }
    }

    /// <summary>The editor of an alarm group's remote acknowledge expression.</summary>
    public class RepositoryItemAlarmGroupRemoteAckExpressionButtonEdit : RepositoryItemExpressionButtonEdit
    {
    }

    /// <summary>The editor of an alarm item's remote acknowledge expression.</summary>
    public class RepositoryItemAlarmItemRemoteAckExpressionButtonEdit : RepositoryItemExpressionButtonEdit
    {
    }

    /// <summary>The editor of a text that may hold dynamic parts; the text is edited in the cell.</summary>
    public class RepositoryItemDynamicTextButtonEdit : RepositoryItemButtonEdit
    {
    }

    /// <summary>The editor of a tag's value that depends on its data exchange direction; the value is edited in the cell.</summary>
    public class RepositoryItemDataExchangeDirectionButtonEdit : RepositoryItemButtonEdit
    {
    }

    /// <summary>The drop-down editor of a tag's data type.</summary>
    public class DataTypePopupEdit : RepositoryItemPopupContainerEdit
    {
    }
}
