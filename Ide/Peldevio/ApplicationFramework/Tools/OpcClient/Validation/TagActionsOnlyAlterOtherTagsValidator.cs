/*
 * Reports tags whose configured actions write to the tag itself. Validate walks every global data
 * tag that has at least one connected data item and fetches the tag's action list from the action
 * service. It then descends two levels of IMultiAction, taking the first action at each level.
 * Each action in that inner list whose object name is "Write" followed by the tag's own name
 * produces a warning through AddErrorToList. Validate returns true regardless, so these findings
 * never fail validation.
 */
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Linq;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Core.Api.Actions.Interfaces;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Resources;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Validation
{
    /// <summary>
    /// Validation that tag actions do not alter the tag they belong to.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    sealed class TagActionsOnlyAlterOtherTagsValidator : ProjectValidatorBase
    {
        /// <summary>
        /// Prefix of an action object name that marks a write to a tag; the remainder of the name
        /// is compared with the tag name.
        /// </summary>
        private static readonly string TagWrapper = "Write";
        private readonly ILazy<IOpcClientServiceIde> opcClientService;
        private readonly ILazy<IActionService> actionService;

        /// <summary>
        /// Both services are resolved lazily from the service container and are only created when
        /// Validate reads them.
        /// </summary>
        public TagActionsOnlyAlterOtherTagsValidator() : this(ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(),
                                                               ServiceContainerCF.GetServiceLazy<IActionService>())
        {
        }

        public TagActionsOnlyAlterOtherTagsValidator(ILazy<IOpcClientServiceIde> opcClientService, ILazy<IActionService> actionService)
        {
            Assert.IsNotNull(opcClientService, "A null ILazy<IOpcClientService> is not allowed");
            Assert.IsNotNull(actionService, "A null ILazy<IActionService> is not allowed");
            this.opcClientService = opcClientService;
            this.actionService = actionService;
        }

        /// <summary>
        /// Validates the application definition
        /// </summary>
        /// <returns>True if validation passed; otherwise, false</returns>
        public override bool Validate()
        {
            var allTags = opcClientService.Value.GlobalController
                                          .GetAllTags<IGlobalDataItem>()
                                          .ToArray();
            foreach (var tag in allTags)
            {
                // Tags with no connected data item are skipped before their actions are looked up.
                if (tag.DataItems.Where(x => x.Connected).IsNullOrEmpty())
                {
                    continue;
                }

                var actions = actionService.Value.GetActionList(tag);
                if (actions.IsNullOrEmpty())
                {
                    continue;
                }

                // Only the first top-level action is inspected. If it is not a multi-action, the
                // tag is skipped without examining the rest of the list.
                var multiAction = actions[0] as IMultiAction;
                if (multiAction == null)
                {
                    continue;
                }

                // The same first-element rule applies one level down; only the actions nested
                // inside this inner multi-action are compared.
                multiAction = multiAction.Actions[0] as IMultiAction;
                if (multiAction == null)
                {
                    continue;
                }

                foreach (var action in multiAction.Actions)
                {
                    var actionObjectName = action.ActionMethodInfo.ObjectName;
                    if (actionObjectName.StartsWith(TagWrapper))
                    {
                        // For example, "WriteTank1" gives "Tank1", which must equal the tag name
                        // exactly for a match.
                        var tagPortion = actionObjectName.Substring(TagWrapper.Length);
                        if (tagPortion == tag.Name)
                        {
                            // One message is added per matching action, so a tag that writes to
                            // itself twice is reported twice.
                            AddErrorToList(tag.Name);
                        }
                    }
                }
            }
            // Always true; detected self-writes are recorded as warnings rather than failing the
            // validation.
            return true;
        }

        private void AddErrorToList(string name)
        {
            var firstSentence = Texts.TextsIde.OnlyOtherTagsAlteredValidation_firstSentence;
            var secondSentence = Texts.TextsIde.OnlyOtherTagsAlteredValidation_secondSentence;
            // The format puts firstSentence first, then the tag name, then secondSentence; the
            // true argument marks the entry as a warning.
            ErrorListService.AddNewCompilerError(string.Format("{1} Tag {0} is modifying the value of another tag. {2}", name, firstSentence, secondSentence), true);
        }
    }
}
