/*
 * Project validator that fails when the project's current terminal is marked deprecated. Validate
 * reads the terminal from the project manager. For a deprecated terminal it posts a compiler error
 * through ErrorListService and returns false. The message names the terminal and, when a
 * replacement can be found, adds a recommendation naming the first non-legacy terminal that lists
 * the current one among its predecessors.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Core.Api.ProjectValidation;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Terminal.Validation
{
    [Export(typeof(IProjectValidator))]
    public class DeprecatedTargetValidator : ProjectValidatorBase
    {
        private readonly ILazy<IProjectManager> projectManagerLazy;
        private readonly ILazy<ITerminalManagerService> terminalManagerServiceLazy;

        public DeprecatedTargetValidator()
            : this(ServiceContainerCF.GetServiceLazy<IProjectManager>(), ServiceContainerCF.GetServiceLazy<ITerminalManagerService>())
        {
        }

        public DeprecatedTargetValidator(ILazy<IProjectManager> projectManager, ILazy<ITerminalManagerService> terminalManagerService)
        {
            projectManagerLazy = projectManager;
            terminalManagerServiceLazy = terminalManagerService;
        }

        public override bool Validate()
        {
            // The project manager is resolved here on first validation, not at construction; the
            // terminal service is resolved only when a successor is looked up.
            var currentTerminal = projectManagerLazy.Value.Project.Terminal;

            if (!currentTerminal.IsDeprecated)
            {
                return true;
            }

            ErrorListService.AddNewCompilerError(GetDeprecatedMessage(currentTerminal), false);
            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This code is from the previous implementation and needs to be verified.")]
        private string GetDeprecatedMessage(ITerminal currentTerminal)
        {
            var message = string.Format(
                TextsIde.DeprecatedTargetValidationError, currentTerminal.Name);

            var successor = GetSuccessor(currentTerminal);

            if (!object.Equals(successor, default(ITerminal)))
            {
                var successorRecommendation = string.Format(
                    TextsIde.DeprecatedTargetRecommendation, successor.Name);

                // Example: a deprecated terminal that has a successor yields the deprecation text,
                // one space, and then the recommendation text.
                message = string.Format("{0} {1}", message, successorRecommendation);
            }

            return message;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This code is from the previous implementation and needs to be verified.")]
        private ITerminal GetSuccessor(ITerminal currentTerminal)
        {
            // The non-legacy list is used, so deprecated terminals, and experimental ones while
            // that feature is off, are never suggested as successors.
            var terminals = terminalManagerServiceLazy.Value.GetTerminalList(false);
            var terminalFileName = terminalManagerServiceLazy.Value.GetTerminalFileName(currentTerminal);
            // Successors name their predecessors by definition file name without directory or
            // extension. The first terminal whose Predecessors contains that id is returned, or
            // null when none does, which leaves the message without a recommendation.
            var terminalId = Path.GetFileNameWithoutExtension(terminalFileName);

            return terminals.FirstOrDefault(terminal => terminal.Predecessors.Contains(terminalId));
        }
    }
}
