/*
 * Starts and commits batch activation; committing transactions returns IDs keyed by string, and
 * abort takes a dictionary of the same shape.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IBatchActivationService
    {
        void BatchActivationStart();
        void BatchActivationCommit();
        IDictionary<string, uint> BatchActivationCommitTransactions();
        void BatchActivationAbortTransactions(IDictionary<string, uint> transactionIDs);
        bool BatchActivationStarted { get; }
    }
}
