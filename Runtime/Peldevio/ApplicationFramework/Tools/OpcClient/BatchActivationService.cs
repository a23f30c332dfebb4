using System.Collections.Generic;
using System.Diagnostics;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public partial class BatchActivationService : IBatchActivationService
    {

        /// <summary>
        /// Gets the operate - OPC Client Service
        /// </summary>
        /// <value>The OPC Client Service</value>
        public IOpcClientServiceCF OpcClientService
        {
            get
            {
                if (this.opcClientService == null)
                {
                    this.opcClientService = Core.Api.Service.ServiceContainerCF.GetService<IOpcClientServiceCF>();
                }
                return this.opcClientService;
            }
        }

        /// <summary>
        /// Gets a value indicating whether batch activation has been started.
        /// </summary>
        protected virtual bool BatchActivationStarted
        {
            get { return this.batchActivationStarted; }
            private set { this.batchActivationStarted = value; }
        }

        /// <summary>
        /// Start batch activation.
        /// </summary>
        protected virtual void BatchActivationStart()
        {
            BatchActivationStarted = true;
            OpcClientService.GlobalController.BatchActivationStart();
        }

        /// <summary>
        /// Commit batch activation.
        /// </summary>
        protected void BatchActivationCommit()
        {
            BatchActivationStarted = false;
            OpcClientService.GlobalController.BatchActivationCommit();
        }

        /// <summary>
        /// Commit transactions if started via BatchActivationStart and return their transactionIDs.
        /// </summary>
        /// <returns>A collection of connectionURI's and their transactionIDs</returns>
        protected virtual IDictionary<string, uint> BatchActivationCommitTransactions()
        {
            BatchActivationStarted = false;
            return OpcClientService.GlobalController.BatchActivationCommitTransactions();
        }

        /// <summary>
        /// Abort transactions that were started via BatchActivationStart.
        /// </summary>
        /// <param name="transactionIDs">Collection of connectionURI's and their transactionIDs</param>
        protected virtual void BatchActivationAbortTransactions(IDictionary<string, uint> transactionIDs)
        {
            OpcClientService.GlobalController.BatchActivationAbortTransactions(transactionIDs);
        }

        /// <summary>
        /// Start batch activation.
        /// </summary>
        [DebuggerStepThrough]
        void IBatchActivationService.BatchActivationStart()
        {
            this.BatchActivationStart();
        }

        /// <summary>
        /// Commit batch activation.
        /// </summary>
        [DebuggerStepThrough]
        void IBatchActivationService.BatchActivationCommit()
        {
            this.BatchActivationCommit();
        }

        /// <summary>
        /// Commit transactions if started via <see cref="IBatchActivationService.BatchActivationStart"/> and return their transactionIDs.
        /// </summary>
        /// <returns>A collection of connectionURI's and their transactionIDs</returns>
        [DebuggerStepThrough]
        IDictionary<string, uint> IBatchActivationService.BatchActivationCommitTransactions()
        {
            return this.BatchActivationCommitTransactions();
        }

        /// <summary>
        /// Abort transactions that were started via <see cref="IBatchActivationService.BatchActivationStart"/>.
        /// </summary>
        /// <param name="transactionIDs">Collection of connectionURI's and their transactionIDs</param>
        [DebuggerStepThrough]
        void IBatchActivationService.BatchActivationAbortTransactions(IDictionary<string, uint> transactionIDs)
        {
            this.BatchActivationAbortTransactions(transactionIDs);
        }

        bool IBatchActivationService.BatchActivationStarted
        {
            [DebuggerStepThrough]
            get { return this.BatchActivationStarted; }
        }

        private bool batchActivationStarted;
        private IOpcClientServiceCF opcClientService;
    }
}
