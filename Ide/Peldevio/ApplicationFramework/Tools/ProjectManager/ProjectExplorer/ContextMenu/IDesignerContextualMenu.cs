/*
 * A context menu that is itself a list of menu commands, initialised for one project item.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.ContextMenu
{
    public interface IDesignerContextualMenu : IList<IMenuCommand>
    {
        void Init(IProjectItem projectItem);
    }
}
