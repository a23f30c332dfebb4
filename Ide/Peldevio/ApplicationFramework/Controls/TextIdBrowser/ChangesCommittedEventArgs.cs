using System;

namespace Peldevio.ApplicationFramework.Controls.TextIdBrowser
{
    /// <summary>
    /// A browser popup closes: with its changes committed (OK) or dropped (cancel).
    /// </summary>
    public class ChangesCommittedEventArgs : EventArgs
    {
        public ChangesCommittedEventArgs(bool isChangesCommitted)
        {
            IsChangesCommitted = isChangesCommitted;
        }

        public bool IsChangesCommitted { get; }
    }
}
