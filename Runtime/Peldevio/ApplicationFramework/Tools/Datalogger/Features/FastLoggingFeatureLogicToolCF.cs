/*
 * Registers the fast-logging services when the tool starts up. Besides the feature logic service,
 * it registers a named delegate that maps every data logger's log items to connection segments,
 * and a data log queue service fed by the datalogger's pending items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.DataLog;
using Core.Api.GlobalReference;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DataLogger;


namespace Peldevio.ApplicationFramework.Tools.Datalogger.Features
{
    public class FastLoggingFeatureLogicToolCF : ToolBase
    {
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;

        /// <summary>
        /// The internal constructor lets the global reference service be supplied directly; the
        /// public one gets it lazily from the service container.
        /// </summary>
        internal FastLoggingFeatureLogicToolCF(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            this.globalReferenceService = globalReferenceService;
        }
        public FastLoggingFeatureLogicToolCF()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        protected override void Init()
        {
            base.Init();
            // Set after base initialisation so the tool's name is its class name.
            base.Name = nameof(FastLoggingFeatureLogicToolCF);
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            base.RegisterService<IFastLoggingFeatureLogicService>(new FastLoggingFeatureLogicServiceCF());
            // Registered as a delegate, so the dictionary is rebuilt on every call instead of
            // being captured at registration.
            base.RegisterNamedService("DataLoggerGetTagValuesDictionaryCF", new Func<Dictionary<string, string>>(this.GetTagValuesWithNoDuplicatedConnections));
            base.RegisterService<IDataLogQueueService>(new DataLogQueueService(DataLogger.DataLogger.GetPendingDataLogItems));
        }

        /// <summary>
        /// Gets all logged tags as a dictionary where the key is the full name
        /// of the log item and the value is the second segment of its data connection.
        /// </summary>
        private Dictionary<string, string> GetTagValuesWithNoDuplicatedConnections()
        {
            // ToDictionary throws on a repeated FullName, and Split('.')[1] throws when a
            // connection has no dot; for example "Plc.Tag1.Value" yields "Tag1".
            return this.globalReferenceService.Value.GetObjects<IDataLogger>(true)
            .SelectMany(x => x.LogItems)
            .ToDictionary(logItem => logItem.FullName,
                            logItem => logItem.DataConnection.Split('.')[1]);
        }
    }
}
