using System.Windows;

namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// A data context that can be dragged: DragSourceBehavior starts a drag with its data and effects.
    /// </summary>
    public interface IDragSource
    {
        DragDropEffects GetDragEffects();

        object GetData();
    }
}
