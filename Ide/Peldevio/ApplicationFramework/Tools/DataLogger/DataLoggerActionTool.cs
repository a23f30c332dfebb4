/*
 * Makes an IDE tool that offers the project's data logger names as a named service and turns on
 * two logging-related features. The named service is a delegate that returns the full names of
 * every ILogItem found through the global reference service. That service is resolved lazily, only
 * when the delegate first runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.DI;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.DataLogger.Features;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    [PeldevioTool]
    internal sealed class DataLoggerActionTool : ToolBaseIde
    {
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;

        /// <summary>
        /// Resolves the dependency from the shared service container; the second constructor
        /// accepts it directly.
        /// </summary>
        public DataLoggerActionTool()
            : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        public DataLoggerActionTool(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            this.globalReferenceService = globalReferenceService;
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();

            // The cast fixes the method group to Func<IEnumerable<string>>, so it is registered
            // under this name as a delegate.
            RegisterNamedService(TextsIde.GettingDataLoggersFromProject, (Func<IEnumerable<string>>)GetLoggers);
        }

        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();

            RegisterFeatureAccess(new DataLoggerActionsFeature(isEnabled: true));
            RegisterFeatureAccess(new FastLoggingFeatureIde());
        }

        private IEnumerable<string> GetLoggers() => globalReferenceService.Value.GetObjects<ILogItem>(true).Select(value => value.FullName);
    }
}
