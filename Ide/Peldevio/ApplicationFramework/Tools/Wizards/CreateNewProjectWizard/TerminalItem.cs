/*
 * Wraps an ITerminal as an ITargetItem for the new-project wizard, exposing the terminal and its
 * name, which is read from the terminal on each access.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    public class TerminalItem : ITargetItem
    {
        private readonly ITerminal terminal;

        public TerminalItem(ITerminal terminal)
        {
            this.terminal = terminal;
        }

        public string Name
        {
            get { return terminal.Name; }
        }

        public ITerminal Terminal
        {
            get { return terminal; }
        }
    }
}
