/*
 * Exported through MEF as a project validator, it scans trend viewer cross references and adds one
 * compiler error entry when any of them has a positive initial buffer size. Validate returns true
 * whether or not that entry was added.
 */
using System;
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.TrendViewer.Validation
{
    [Export(typeof(IProjectValidator))]
    class TrendViewerValidator : ProjectValidatorBase
    {
        private readonly ILazy<IErrorListService> _errorListService;
        private readonly ILazy<ICrossReferenceService> _crossReferenceService;

        /// <summary>
        /// Uses lazy services from the service container; the second constructor lets callers
        /// supply them directly.
        /// </summary>
        public TrendViewerValidator()
            : this(ServiceContainerCF.GetServiceLazy<IErrorListService>(), ServiceContainerCF.GetServiceLazy<ICrossReferenceService>())
        {}

        public TrendViewerValidator(ILazy<IErrorListService> errorListService, ILazy<ICrossReferenceService> crossReferenceService)
        {
            _errorListService = errorListService;
            _crossReferenceService = crossReferenceService;
        }

        public override bool Validate()
        {
            foreach (var crossReference in _crossReferenceService.Value.GetReferences<ITrendViewerCrossReferenceItem>())
            {
                // A zero or negative buffer size adds nothing.
                if (crossReference.InitialBufferSize > TimeSpan.Zero)
                {
                    _errorListService.Value.AddNewCompilerError(TextsIde.TrendViewerValidationMessage, true);
                    // Stops at the first match, so however many items qualify, at most one message
                    // is added.
                    break;
                }
            }

            return true;
        }
    }
}
