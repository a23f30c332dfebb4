/*
 * Declares two delegates: one for handlers of the context menu showing event, and one that builds
 * a WPF element on demand.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
    #region Delegates

    /// <summary>
    /// Delegate for ContextMenuShowingEvent.
    /// </summary>
    public delegate void ContextMenuShowingEventHandler(object sender, ContextMenuShowingEventArgs contextMenuShowingEventArgs);

    #endregion


    /// <summary>
    /// Takes no arguments and returns the element it creates.
    /// </summary>
    public delegate System.Windows.FrameworkElement CreateControlCallback();
}
