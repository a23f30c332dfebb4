using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security.CheckableCollectionColumnEditor
{
    /// <summary>
    /// The cell editor of a column holding a collection of items chosen from DataSource: the cell
    /// shows the items' names; its button lists DataSource's items with the cell's ones checked, and
    /// the checked ones become the cell's collection.
    /// </summary>
    public abstract class CheckableCollectionComboBoxEdit<T> : RepositoryItemPopupBase
        where T : class
    {
        /// <summary>The items that may be chosen.</summary>
        public IList<T> DataSource { get; set; }

        protected abstract string GetName(T item);

        public override string GetDisplayText(object value)
        {
            return value is IEnumerable<T> items
                ? base.GetDisplayText(string.Join(", ", items.Where(item => item != null).Select(GetName)))
                : base.GetDisplayText(value);
        }

        public override void PerformClick(object editor, EditorButton button)
        {
            base.PerformClick(editor, button);
            if (!(editor is ColumnView view) || ReadOnly || DataSource == null || view.FocusedColumn == null
                || !(view.GetRowCellValue(view.FocusedRowHandle, view.FocusedColumn) is IList<T> chosen) || chosen.IsReadOnly)
            {
                return;
            }

            using (var form = new Form { Text = view.FocusedColumn.Caption, FormBorderStyle = FormBorderStyle.SizableToolWindow, StartPosition = FormStartPosition.Manual, Location = Cursor.Position, Width = 250, Height = 300, ShowInTaskbar = false })
            using (var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true })
            using (var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK })
            {
                foreach (var item in DataSource)
                {
                    list.Items.Add(new Entry(item, GetName(item)), chosen.Contains(item));
                }

                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                var checkedItems = list.CheckedItems.Cast<Entry>().Select(entry => entry.Item).ToList();
                foreach (var item in chosen.Where(item => !checkedItems.Contains(item)).ToList())
                {
                    chosen.Remove(item);
                }

                foreach (var item in checkedItems.Where(item => !chosen.Contains(item)))
                {
                    chosen.Add(item);
                }

                view.RefreshRow(view.FocusedRowHandle);
            }
        }

        private sealed class Entry
        {
            public Entry(T item, string name)
            {
                Item = item;
                Name = name;
            }

            public T Item { get; }

            public string Name { get; }

            public override string ToString() => Name;
        }
    }

    /// <summary>Chooses a user's security groups.</summary>
    public class SecurityGroupComboBoxEdit : CheckableCollectionComboBoxEdit<ISecurityGroup>
    {
        protected override string GetName(ISecurityGroup item) => item.GroupName;
    }

    /// <summary>Chooses a group's users.</summary>
    public class SecurityUserComboBoxEdit : CheckableCollectionComboBoxEdit<ISecurityUser>
    {
        protected override string GetName(ISecurityUser item) => item.Username;
    }
}
