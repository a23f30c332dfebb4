/*
 * Holds at most one open dialog view model for binding. SetDialog replaces it, CloseDialog
 * destroys it and then removes it, and ClearDialog removes it without destroying it; each change
 * keeps HasDialog in step and notifies bindings.
 */
using ReduiX;
using System.Runtime.CompilerServices;

namespace TransferGUI.ViewModels.Pages
{
    class DialogContainer : ObservableBase
    {
        public PageViewModel CurrentDialog {
            get => m_CurrentDialog;
            private set {
                // The static Equals accepts null on either side, so setting null again raises
                // nothing.
                if (!Equals(m_CurrentDialog, value))
                {
                    m_CurrentDialog = value;
                    // HasDialog changes first, so its notification fires before CurrentDialog's.
                    HasDialog = value != null;
                    RaisePropertyChanged("CurrentDialog");
                }
            }
        }
        private PageViewModel m_CurrentDialog;

        public bool HasDialog {
            get => _hasDialog;
            private set {
                if (_hasDialog != value)
                {
                    _hasDialog = value;
                    RaisePropertyChanged("HasDialog");
                }
            }
        }
        private bool _hasDialog;

        /// <summary>
        /// Replacing an open dialog does not call Destroy on the previous one.
        /// </summary>
        public void SetDialog(PageViewModel d_next) {
            CurrentDialog = d_next;
        }

        public void CloseDialog() {
            CurrentDialog?.Destroy();
            ClearDialog();
        }

        public void ClearDialog() {
            CurrentDialog = null;
        }

        public void RefreshHasDialog() {
            HasDialog = CurrentDialog != null;
        }
    }
}
