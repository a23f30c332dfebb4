namespace Core.Component.Engine.Design
{
    using System;
    using System.ComponentModel.Design;

    /// <summary>
    /// Interface definition <see cref="IDesignerHostTransaction"/>
    /// </summary>
    /// <remarks>
    /// <para>
    /// This interface contains members for starting and stopping a transaction that automates the undo and redo functionalists in Visual Studio.
    /// </para>
    /// <para>
    /// [Initial Coding]
    /// </para>
    /// </remarks>
    internal interface IDesignerHostTransaction
    {
        /// <summary>
        /// Gets or sets the transaction count.
        /// </summary>
        /// <value>The transaction count.</value>
        int TransactionCount { get; set; }

        /// <summary>
        /// Gets the transaction descriptions.
        /// </summary>
        /// <value>The transaction descriptions.</value>
        StringStack TransactionDescriptions { get; }


        /// <summary>
        /// Raises the <see cref="E:TransactionOpening"/> event.
        /// </summary>
        /// <param name="args">The args.</param>
        void OnTransactionOpening(EventArgs args);


        /// <summary>
        /// Raises the <see cref="E:TransactionOpened"/> event.
        /// </summary>
        /// <param name="args">The args.</param>
        void OnTransactionOpened(EventArgs args);


        /// <summary>
        /// Raises the <see cref="E:TransactionClosing"/> event.
        /// </summary>
        /// <param name="args">The args.</param>
        void OnTransactionClosing(DesignerTransactionCloseEventArgs args);

        /// <summary>
        /// Raises the <see cref="E:TransactionClosed"/> event.
        /// </summary>
        /// <param name="args">The args.</param>
        void OnTransactionClosed(DesignerTransactionCloseEventArgs args);
    }
}
