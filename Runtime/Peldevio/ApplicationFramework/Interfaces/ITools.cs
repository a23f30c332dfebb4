/*
 * A list of tools that also raises events when a tool is added or removed.
 */
using System.Collections.Generic;
using Core.Api.Tools;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public delegate void ToolMgrEventHandler(ITool beTool);

    public interface ITools : IList<ITool>
    {
        event ToolMgrEventHandler ToolAdded;
        event ToolMgrEventHandler ToolRemoved;
    }
}
