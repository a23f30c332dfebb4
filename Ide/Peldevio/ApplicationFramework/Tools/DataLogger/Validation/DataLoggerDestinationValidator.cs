/*
 * Project validator, exported through MEF as an IProjectValidator, that rejects data loggers
 * logging more often than every five seconds unless the current panel is approved for fast
 * logging. Approval for any storage passes at once. Approval limited to SD card passes only when
 * the project uses locally hosted storage set to the SD card. Otherwise each data logger with a
 * shorter interval adds a compiler error, and validation fails if at least one is found.
 */
using System.ComponentModel.Composition;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Tools.Storage;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Storage;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.DataLogger.Validation
{
    [Export(typeof(IProjectValidator))]
    internal sealed class DataLoggerDestinationValidator : ProjectValidatorBase
    {
        private readonly ILazy<IProjectManager> _projectManager;

        public DataLoggerDestinationValidator()
            : this(ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        private DataLoggerDestinationValidator(ILazy<IProjectManager> projectManager)
        {
            _projectManager = projectManager;
        }

        public override bool Validate()
        {
            // Stays true unless the loop below flags at least one logger.
            bool result = true;

            if (FastLoggingFeatureCF.IsFastLoggingToAnyStorageApprovedForPanelName(_projectManager.Value.Project.Terminal.Name))
            {
                return true;
            }

            if (FastLoggingFeatureCF.IsFastLoggingToOnlySdCardStorageApprovedForPanelName(_projectManager.Value.Project.Terminal.Name))
            {
                // Any other provider settings type gives null here and falls through to the
                // interval check.
                var providerSettings = _projectManager.Value.Project.StorageProviderSettings as LocallyHostedProjectStorageProviderSettings;
                if (providerSettings != null
                    && providerSettings.StorageLocationIsSdCard)
                {
                    return true;
                }
            }

            DataLogger[] dataLoggers = GlobalReferenceService.GetObjects<DataLogger>(false);
            IEnumerable<DataLogger> dataLoggersWithNotAllowedLogInterval =
                dataLoggers.Where(x => x.LogInterval < TimeSpan.FromSeconds(5));

            foreach (DataLogger dataLogger in dataLoggersWithNotAllowedLogInterval)
            {
                // Each offending logger gets its own error with its name appended, and the loop
                // goes on so that all of them are reported, not just the first.
                ErrorListService.AddNewCompilerError(ToolsIdeConstants.DataLoggerValidatorErrorMessage + dataLogger.Name, false);

                result = false;
            }

            return result;
        }
    }
}
