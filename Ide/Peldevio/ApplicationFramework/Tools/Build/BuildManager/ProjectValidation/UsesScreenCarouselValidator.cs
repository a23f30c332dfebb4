/*
 * Fails the build on the PC target when a ScreenObjects designer item still carries a
 * ScreenCarousel entry. The target check runs first, so other targets pass without scanning. On
 * the PC target, the cross-reference metadata is scanned, the deprecation message is added to the
 * error list and Validate returns false. The default constructor pulls both services from the
 * service container, and the second constructor lets callers pass them in.
 */
namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using Core.Api.CrossReference;
    using Core.Api.ProjectTarget;
    using Core.Api.ProjectValidation;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Interfaces.CrossReference;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.CrossReference;

    [Export(typeof(IProjectValidator))]
    public class UsesScreenCarouselValidator : ProjectValidatorBase
    {
        private const string ScreenObjectsItemName = "ScreenObjects";
        private const string ScreenCarouselPropertyPath = "ScreenCarousel";

        private readonly ILazy<ICrossReferenceService> _crossReferenceService;
        private readonly ILazy<ITargetService> _targetService;

        public UsesScreenCarouselValidator()
            : this(
                ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(),
                ServiceContainerCF.GetServiceLazy<ITargetService>())
        {
        }

        public UsesScreenCarouselValidator(
            ILazy<ICrossReferenceService> crossReferenceService,
            ILazy<ITargetService> targetService)
        {
            _crossReferenceService = crossReferenceService;
            _targetService = targetService;
        }

        /// <summary>
        /// Counts as the PC target when the target service or its value is null, or when the
        /// current target's Id is 0. The null-conditional check stops the Id lookup from
        /// dereferencing a missing service.
        /// </summary>
        private bool IsPcTarget => _targetService?.Value == null || _targetService.Value.CurrentTarget.Id == 0;

        public override bool Validate()
        {
            // Any other target returns true before the cross-reference service is touched.
            if (!IsPcTarget)
            {
                return true;
            }

            bool hasScreenCarouselInScreenObjects = HasScreenCarouselInScreenObjects();
            if (hasScreenCarouselInScreenObjects)
            {
                string message = string.Format(TextsIde.BuildErrorMessageForScreenCarouselDeprecated);
                ErrorListService.AddNewCompilerError(message, false);
                // Returning false, unlike the other validators here, makes this the one check that
                // fails validation.
                return false;
            }

            return true;
        }

        private bool HasScreenCarouselInScreenObjects()
        {
            // Any stops at the first ScreenCarousel detail found, so duplicates cost nothing
            // extra. An empty reference list gives false.
            var metadata = _crossReferenceService.Value
                .GetReferences<IDesignerProjectItemMetadata>()
                .Where(item => item.ItemName == ScreenObjectsItemName)
                .SelectMany(item => item.Details)
                .Any(detail => detail.Key == ScreenCarouselPropertyPath);

            return metadata;
        }
    }
}
