using System.Linq;
using Core.Api.Service;
using DevExpress.XtraGrid.Views.Base;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Grid.ProtectableSelectView
{
    /// <summary>
    /// Rows of protected items (IProtectableItem the protection service does not enable) may be
    /// looked at, but not be acted on.
    /// </summary>
    public static class ProtectableSelectViewExtensions
    {
        /// <summary>Whether the row's item may be acted on: it is no protected item, or the protection service enables it.</summary>
        public static bool IsRowEnabled(this ColumnView view, int rowHandle)
        {
            if (!view.IsValidRowHandle(rowHandle))
            {
                return false;
            }

            return !(view.GetRow(rowHandle) is IProtectableItem item)
                || ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>().Value.IsEnabled(item);
        }

        /// <summary>Whether rows are selected and all of them may be acted on.</summary>
        public static bool IsSelectionValid(this ColumnView view)
        {
            var rows = view.GetSelectedRows();
            return rows.Length > 0 && rows.All(row => view.IsRowEnabled(row));
        }
    }
}
