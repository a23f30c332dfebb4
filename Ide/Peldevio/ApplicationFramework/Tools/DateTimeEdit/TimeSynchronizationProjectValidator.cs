/*
 * Checks during project validation whether the project's time synchronization setup is the one
 * recommended for cloud use, and adds a warning to the error list if it is not. The item finder is
 * passed in as a lazy wrapper, and Validate reads its value.
 */
using System.ComponentModel.Composition;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Sntp;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
    [Export(typeof(IProjectValidator))]
    internal sealed class TimeSynchronizationProjectValidator : ProjectValidatorBase
    {
        private readonly ILazy<IProjectItemFinder> _projectItemFinder;

        public TimeSynchronizationProjectValidator() : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>()) { }

        public TimeSynchronizationProjectValidator(ILazy<IProjectItemFinder> projectItemFinder)
        {
            _projectItemFinder = projectItemFinder;
        }

        public override bool Validate()
        {
            if (!TimeSynchronizationHelper.IsRecommendedTimeSyncConfigurationForCloud(_projectItemFinder.Value))
            {
                ErrorListService.AddNewCompilerError(TextsIde.RecommendedToUseSntpTimeSynchForCloud, isWarning: true);
            }

            // Returns true whatever the check found, so an unrecommended setup yields only a
            // warning and never fails validation.
            return true;
        }
    }
}
