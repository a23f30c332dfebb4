using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Manages the main window and dialog ownership.
    /// </summary>
    public interface IWindowService
    {   
        /// <summary>
        /// Gets the active screen window.
        /// </summary>
        IDocumentWindow ActiveScreenWindow { get;}

        /// <summary>
        /// Sets the owner of the currently active dialog IWindow.
        /// </summary>
        /// <param name="window">The Windows form which is the owner.</param>
        void SetOwner(Window window);

        /// <summary>
        /// Sets the title.
        /// </summary>
        void SetTitle();

        /// <summary>
        /// Deactivates the main form.
        /// </summary>
        /// <param name="inactivate">if set to <c>true</c> [inactivate].</param>
        void DeactivateMainForm(bool deactivate);

        /// <summary>
        /// While true, layout updates are held back; set it to false again afterwards.
        /// </summary>
        bool SuspendLayout { get; set; }

        /// <summary>
        /// The main WPF window of the application.
        /// </summary>
        Window MainWindow { get; }
    }
}
