namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;

    /// <summary>
    /// A screen to print or save: handed from the print screen service to the thread that saves it.
    /// </summary>
    public interface IPrintData
    {
        /// <summary>
        /// Gets the title of the screen.
        /// </summary>
        string ScreenTitle { get; }

        /// <summary>
        /// Gets where the screenshot is saved.
        /// </summary>
        FileDirectory ScreenShotFileDirectory { get; }

        /// <summary>
        /// Gets or sets the path of the file the screenshot is saved to.
        /// </summary>
        string Path { get; set; }

        /// <summary>
        /// Gets or sets the handle of the window that is shot.
        /// </summary>
        IntPtr WindowHandle { get; set; }

        /// <summary>
        /// Gets or sets whether that window is maximized.
        /// </summary>
        bool MaximizedWindow { get; set; }
    }
}
