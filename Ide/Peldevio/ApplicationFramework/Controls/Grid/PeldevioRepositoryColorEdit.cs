using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace Peldevio.ApplicationFramework.Controls.Grid
{
    /// <summary>A cell editor for colours: shows the colour's name, its button picks another colour in the colour dialog.</summary>
    public class PeldevioRepositoryColorEdit : RepositoryItemPopupBase
    {
        public override string GetDisplayText(object value)
        {
            return value is Color color ? base.GetDisplayText(color.IsNamedColor ? color.Name : ColorTranslator.ToHtml(color)) : base.GetDisplayText(value);
        }

        public override void PerformClick(object editor, DevExpress.XtraEditors.Controls.EditorButton button)
        {
            base.PerformClick(editor, button);
            if (!(editor is ColumnView view) || ReadOnly || !view.IsValidRowHandle(view.FocusedRowHandle) || view.FocusedColumn == null)
            {
                return;
            }

            using (var dialog = new ColorDialog { FullOpen = true })
            {
                if (view.GetRowCellValue(view.FocusedRowHandle, view.FocusedColumn) is Color current)
                {
                    dialog.Color = current;
                }

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    view.SetRowCellValue(view.FocusedRowHandle, view.FocusedColumn, dialog.Color);
                }
            }
        }
    }
}
