namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.Collections;
    using System.Collections.Generic;
    using Peldevio.ApplicationFramework.Controls.Layout;

    /// <summary>
    /// Interface for the layout manager.
    /// </summary>
    public interface ILayoutManager
    {
        /// <summary>
        /// This method tells if the layout command is enabled.
        /// </summary>
        /// <param name="layoutCommand">Layout command to test.</param>
        /// <returns>True if enabled, false if it is not enabled.</returns>
        bool IsLayoutCommandEnabled(LayoutCommands layoutCommand);

        /// <summary>
        /// Performs the layout command.
        /// </summary>
        /// <param name="layoutCommand">Layout command to perform.</param>
        void DoAlignCommand(LayoutCommands layoutCommand);

        /// <summary>
        /// Gets layout object adapters for the selected objects.
        /// </summary>
        /// <param name="objects"></param>
        /// <returns>List of layout object adapters.</returns>
        List<ILayoutObjectAdapter> GetLayoutObjectAdapters(ICollection objects);

        /// <summary>
        /// Gets a layout object adapter for an object for implementation specific layout control.
        /// </summary>
        /// <param name="selectedObject"></param>
        /// <returns>The layout object adapter.</returns>
        ILayoutObjectAdapter GetLayoutObjectAdapter(object selectedObject);
    }
}
