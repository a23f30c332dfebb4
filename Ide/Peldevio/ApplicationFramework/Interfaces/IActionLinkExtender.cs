/*
 * Maps components to their action lists and lets callers assign a component's actions.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IActionLinkExtender
    {
        Dictionary<IComponent, ActionList> Actions { get; }
        void SetAction(IComponent component, ActionList actions);
    }
}
