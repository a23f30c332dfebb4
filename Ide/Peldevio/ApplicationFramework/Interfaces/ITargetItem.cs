using Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract TerminalItem and TemplateProjectItem implement; the members its callers use.
    /// </summary>
    public interface ITargetItem
    {
        string Name { get; }
        ITerminal Terminal { get; }
    }
}
