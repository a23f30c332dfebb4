namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.Collections.Generic;
    using System.Linq;
    using Peldevio.ApplicationFramework.Common.Commands;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// This class handles missing actions lists.
    /// </summary>
    public class PostImportActionsCommand : IPostImportActionsCommand
    {
        /// <summary>
        /// Store the action list.
        /// </summary>
        private readonly IList<IActionCommand> actionCommands;

        /// <summary>
        /// Initializes a new instance of the <see cref="PostImportActionsCommand"/> class.
        /// </summary>
        public PostImportActionsCommand()
            : this(Enumerable.Empty<IActionCommand>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PostImportActionsCommand"/> class.
        /// </summary>
        /// <param name="actionCommands">The action commands to use as the base.</param>
        public PostImportActionsCommand(IEnumerable<IActionCommand> actionCommands)
        {
            // A private list is made, so later AddAction calls do not change the sequence the
            // caller passed in.
            this.actionCommands = new List<IActionCommand>();

            // AddRange enumerates the source once, at construction.
            this.actionCommands.AddRange(actionCommands);
        }

        /// <summary>
        /// Add actions to list.
        /// </summary>
        /// <param name="action">IPostImportAction action.</param>
        public void AddAction(IActionCommand action)
        {
            // Add action to list.
            this.actionCommands.Add(action);
        }

        /// <summary>
        /// Executes all actions in the list.
        /// </summary>
        /// <param name="o">Transfered to the execution list.</param>
        public void ExecuteActions(object o)
        {
            // Actions run in the order they were added. Each one's CanExecute is checked just
            // before it runs, so an earlier action can change whether a later one runs.
            foreach (var action in this.actionCommands.Where(a => a.CanExecute(o)))
            {
                action.Exectute(o);
            }
        }
    }
}
