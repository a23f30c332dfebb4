/*
 * Contract for a named action with its method info and a SuppressActionChanged flag.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Core.Api.Actions.Interfaces
{
    public interface IAction
    {
        string Name { get; set; }
        IActionMethodInfo ActionMethodInfo { get; set; }
        bool SuppressActionChanged { get; set; }
    }
}
