/*
 * Toolbox service that also exposes the selected toolbox item and an event raised when that item
 * changes.
 */
using System;
using System.Drawing.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IToolboxManagerService : IToolboxService
    {
        ToolboxItem SelectedToolboxItem { get; }
        event EventHandler SelectedToolboxItemChanged;
    }
}
