using System;
using System.ComponentModel;
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Grid.ProtectableSelectView
{
    /// <summary>
    /// A view whose rows of protected items (IProtectableItem the protection service does not
    /// enable) may be looked at, but not be edited or deleted.
    /// </summary>
    public class PeldevioGridProtectableSelectionView : PeldevioGridViewBase
    {
        private readonly Lazy<IProtectableItemServiceIde> protectableItemService;

        /// <summary>Protection as the registered protection service says (none registered: nothing protected).</summary>
        public PeldevioGridProtectableSelectionView()
            : this(new Lazy<IProtectableItemServiceIde>(() => ServiceContainerCF.GetServiceSafe<IProtectableItemServiceIde>()))
        {
        }

        public PeldevioGridProtectableSelectionView(Lazy<IProtectableItemServiceIde> protectableItemService)
        {
            this.protectableItemService = protectableItemService;
            ShowingEditor += OnShowingEditor;
            DeletingRow += OnDeletingRow;
        }

        /// <summary>Whether the row's item may be acted on: it is no protected item, or the protection service (if any) enables it.</summary>
        public bool IsRowEnabled(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle))
            {
                return false;
            }

            // without a protection service nothing is protected
            return !(GetRow(rowHandle) is IProtectableItem item)
                || protectableItemService.Value?.IsEnabled(item) != false;
        }

        /// <summary>Whether rows are selected and all of them may be acted on.</summary>
        public bool IsSelectionValid()
        {
            var rows = GetSelectedRows();
            return rows.Length > 0 && rows.All(IsRowEnabled);
        }

        private void OnShowingEditor(object sender, CancelEventArgs e)
        {
            if (!e.Cancel && IsValidRowHandle(FocusedRowHandle) && !IsRowEnabled(FocusedRowHandle))
            {
                e.Cancel = true;
            }
        }

        private void OnDeletingRow(object sender, CancelEventArgs e)
        {
            if (!e.Cancel && !IsSelectionValid())
            {
                e.Cancel = true;
            }
        }
    }
}
