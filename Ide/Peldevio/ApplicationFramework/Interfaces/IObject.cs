/*
 * A disposable node in the object tree, with a name and type name. It can be locked, hidden and
 * selected, and has a tree image, a parent container and a z-index whose changes raise
 * ZIndexChanged.
 */
using System;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IObject : IDisposable
    {
        string Name { get; set; }
        string TypeName { get; }
        bool IsLocked { get; set; }
        bool IsHidden { get; set; }
        bool IsSelected { get; set; }
        /// <summary>
        /// Image to be used in treeview item
        /// </summary>
        ImageSource Image { get; }
        IObjectContainer Parent { get; set; }
        int ZIndex { get; set; }
        event EventHandler ZIndexChanged;
    }
}
