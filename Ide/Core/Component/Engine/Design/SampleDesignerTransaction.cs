namespace Core.Component.Engine.Design
{
    using System;
    using System.ComponentModel.Design;

    /// <summary>
    /// A transaction of a designer host: opening it pushes its description on the host's stack;
    /// committing or cancelling pops it. The host raises the opening/opened events for the
    /// outermost transaction and the closing/closed events when the last one ends.
    /// </summary>
    internal sealed class SampleDesignerTransaction : DesignerTransaction
    {
        private IDesignerHostTransaction m_Host;

        public SampleDesignerTransaction(IDesignerHostTransaction host, string description)
            : base(description)
        {
            this.m_Host = host;
            if (host.TransactionCount == 0)
            {
                host.OnTransactionOpening(EventArgs.Empty);
            }
            host.TransactionDescriptions.Push(description);
            host.TransactionCount++;
            if (host.TransactionCount == 1)
            {
                host.OnTransactionOpened(EventArgs.Empty);
            }
        }

        protected override void OnCommit()
        {
            this.Close(true);
        }

        protected override void OnCancel()
        {
            this.Close(false);
        }

        private void Close(bool commit)
        {
            // A transaction closes once; Dispose after Commit finds the host already released.
            var host = this.m_Host;
            if (host == null)
            {
                return;
            }
            this.m_Host = null;
            if (host.TransactionDescriptions.Count > 0)
            {
                host.TransactionDescriptions.Pop();
            }
            host.TransactionCount--;
            if (host.TransactionCount <= 0)
            {
                host.TransactionCount = 0;
                var args = new DesignerTransactionCloseEventArgs(commit, true);
                host.OnTransactionClosing(args);
                host.OnTransactionClosed(args);
            }
        }
    }
}
