/*
 * Checks the tags of simulator-sourced controllers before a build. Validate gathers every data
 * item of those controllers and passes only if HasInvalidBrowseName flags none of them. The OPC
 * client service is held lazily and resolved only when Validate runs.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.Tag
{
    [Export(typeof(IProjectValidator))]
    internal sealed partial class TagBrowseNameValidator : ProjectValidatorBase
    {
        private readonly ILazy<IOpcClientServiceIde> _opcClientService;

        public TagBrowseNameValidator()
            : this(ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IErrorListService>())
        {
        }

        /// <summary>
        /// Lets callers supply both services directly, and the error list service goes to the base
        /// validator.
        /// </summary>
        public TagBrowseNameValidator(ILazy<IOpcClientServiceIde> opcClientService, ILazy<IErrorListService> errorListService)
            : base(errorListService)
        {
            _opcClientService = opcClientService;
        }

        public override bool Validate()
        {
            // Each flagged item becomes one true entry in the list, so any entry at all means at
            // least one invalid browse name.
            var testTags = _opcClientService.Value.Controllers
                .Where(x => x.DataSourceType == DataSourceType.Simulator)
                .SelectMany(x => ((IControllerBase)x).DataItemBases)
                .OfType<IDataItem>()
                .Select(x => HasInvalidBrowseName(x))
                .Where(x => x)
                .ToList();
            return !testTags.Any();
        }

        /// <summary>
        /// A name is valid only when it is non-empty and does not begin with a period, so "Pump1"
        /// passes while ".Pump1" and "" fail.
        /// </summary>
        private bool HasValidBrowseName(string name)
        {
            return !string.IsNullOrEmpty(name) && !IsNullOrStartsWithPeriod(name);
        }

        private bool IsNullOrStartsWithPeriod(string name)
        {
            return string.IsNullOrEmpty(name) || name.StartsWith(".");
        }
    }
}
