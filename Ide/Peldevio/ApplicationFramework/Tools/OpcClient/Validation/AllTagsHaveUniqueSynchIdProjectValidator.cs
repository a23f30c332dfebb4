/*
 * Checks that every global data tag has a distinct, non-zero synch id, but only when the project
 * has the OPC UA server enabled. The class is exported through MEF as a project validator.
 * Validate reads all tags once and runs two separate checks on them: one groups tags by synch id,
 * and the other collects tags whose id is zero. Each problem found is posted as a single error
 * message through LogDuplicateTags. The result is false if either check fails.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Validation
{
    /// <summary>
    /// Validation for synch id uniqueness.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    sealed class AllTagsHaveUniqueSynchIdProjectValidator : ProjectValidatorBase
    {
        private readonly ILazy<IOpcClientServiceIde> opcClientService;
        private readonly ILazy<IOpcUaServerServiceIde> opcUaServerService;

        /// <summary>
        /// Both services are resolved lazily from the service container, so neither is created
        /// until Validate reads its Value.
        /// </summary>
        public AllTagsHaveUniqueSynchIdProjectValidator() : this(ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(),
                                                                  ServiceContainerCF.GetServiceLazy<IOpcUaServerServiceIde>())
        {
        }

        public AllTagsHaveUniqueSynchIdProjectValidator(ILazy<IOpcClientServiceIde> opcClientService, ILazy<IOpcUaServerServiceIde> opcUaServerService)
        {
            Assert.IsNotNull(opcClientService, "A null ILazy<IOpcClientService> is not allowed");
            Assert.IsNotNull(opcUaServerService, "A null ILazy<IOpcUaServerService> is not allowed");
            this.opcClientService = opcClientService;
            this.opcUaServerService = opcUaServerService;
        }

        /// <summary>
        /// Validates the application definition
        /// </summary>
        /// <returns>True if validation passed; otherwise, false</returns>
        public override bool Validate()
        {
            // When the OPC UA server is disabled, the check passes without touching the OPC client
            // service, so no tags are read.
            if (!opcUaServerService.Value.IsOpcUaServerEnabledInProject())
            {
                return true;
            }
            // Materialized once so that both checks iterate the same snapshot instead of querying
            // the controller twice.
            var allTags = opcClientService.Value.GlobalController.GetAllTags<IGlobalDataItem>().ToArray();
            // The non-short-circuit & makes both checks run and log their errors; with && a
            // duplicate failure would hide any zero-id errors.
            return ValidateUniqueness(allTags) &
                   ValidateNonZeroUniqueness(allTags);
        }

        private bool ValidateUniqueness(IEnumerable<IGlobalDataItem> allTags)
        {
            // ToArray lets the loop below and the Any check share one pass of the grouping; each
            // group is logged as its own error message.
            var duplicateSynchIds = allTags.FindGroupsWithDuplicates(x => x.SynchId).ToArray();
            foreach (var tags in duplicateSynchIds)
            {
                var tagNames = tags.Select(x => x.Name);
                LogDuplicateTags(tagNames);
            }
            return !duplicateSynchIds.Any();
        }

        private bool ValidateNonZeroUniqueness(IEnumerable<IGlobalDataItem> allTags)
        {
            // A single tag with id 0 already fails here, so zero counts as invalid in itself, not
            // only when it is shared.
            var tagsWithZeroSynchIds = allTags.Where(x => x.SynchId == 0).Select(x => x.Name).ToArray();
            bool hasZeroSynchId = tagsWithZeroSynchIds.Any();
            if (hasZeroSynchId)
            {
                LogDuplicateTags(tagsWithZeroSynchIds);
            }
            // default(bool) is false, so this returns true only when no zero-id tag was found.
            return hasZeroSynchId == default(bool);
        }

        private void LogDuplicateTags(IEnumerable<string> tagNames)
        {
            var problemText = Texts.TextsIde.SynchIdValidation_ProblemText;
            var contactSupportText = Texts.TextsIde.SynchIdValidation_ContactSupportText;
            var healProjectText = Texts.TextsIde.SynchIdValidation_HealProjectText;
            // Names are joined into one list, e.g. tags A and B give "A, B", so each call produces
            // exactly one message.
            var tags = string.Join(", ", tagNames);
            var disclaimerText = Texts.TextsIde.SynchIdValidation_DisclaimerText;
            var presenterText = Texts.TextsIde.SynchIdValidation_PresenterText;
            // Posted with isWarning false, so it counts as an error in the list, matching the
            // false result returned by the caller.
            ErrorListService.AddNewCompilerError($"{problemText}. {contactSupportText}. {healProjectText}: {tags}. {disclaimerText}. {presenterText}.", isWarning: false);
        }
    }
}
