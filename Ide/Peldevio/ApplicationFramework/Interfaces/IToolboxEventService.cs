/*
 * Declares one event that carries ToolboxItemSelectedEventArgs for a toolbox item selection.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IToolboxEventService
    {
        event EventHandler<ToolboxItemSelectedEventArgs> ToolboxItemSelected;
    }
}
