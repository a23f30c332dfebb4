namespace Core.Component.Engine.Design
{
    using System;
    using System.ComponentModel.Design;

    /// <summary>
    /// A designer host's transaction: opening it counts it and stacks its description on the
    /// host; committing or cancelling closes it once, raising the host's closing and closed events.
    /// </summary>
    internal sealed class SampleDesignerTransaction : DesignerTransaction
    {
        private IDesignerHostTransaction m_Host;

        public SampleDesignerTransaction(IDesignerHostTransaction host, string description)
            : base(description)
        {
            m_Host = host;
            m_Host.OnTransactionOpening(EventArgs.Empty);
            m_Host.TransactionCount++;
            m_Host.TransactionDescriptions.Push(description);
            m_Host.OnTransactionOpened(EventArgs.Empty);
        }

        protected override void OnCommit()
        {
            Close(true);
        }

        protected override void OnCancel()
        {
            Close(false);
        }

        private void Close(bool committed)
        {
            if (m_Host == null)
            {
                return;
            }

            IDesignerHostTransaction host = m_Host;
            m_Host = null;
            bool lastOne = host.TransactionCount == 1;
            host.OnTransactionClosing(new DesignerTransactionCloseEventArgs(committed, lastOne));
            host.TransactionCount--;
            host.TransactionDescriptions.Pop();
            host.OnTransactionClosed(new DesignerTransactionCloseEventArgs(committed, lastOne));
        }
    }
}
