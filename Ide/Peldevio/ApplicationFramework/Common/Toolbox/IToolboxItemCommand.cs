using System.Drawing.Design;

namespace Peldevio.ApplicationFramework.Common.Toolbox
{
    /// <summary>
    /// A toolbox entry that owns a toolbox item; the drag behavior selects and drags its item.
    /// </summary>
    public interface IToolboxItemCommand
    {
        ToolboxItem ToolboxItem { get; }
    }
}
