using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces.WindowManagement
{
    public interface IWindowService
    {
        #region Methods
        /// <summary>
        /// Takes object, so both WPF and Windows Forms windows can be passed.
        /// </summary>
        void SetFocus(object window);

        void SetOwner(Window window);

        /// <summary>
        /// Update the Title of the MainWindow.
        /// </summary>
        void SetTitle();

        /// <summary>
        /// ChildWindowOpened and ChildWindowClosed must be called in pairs for every child window.
        /// </summary>
        void ChildWindowClosed(object window);

        void ChildWindowOpened(object window);

        /// <summary>
        /// Deactivate the MainWindow if the child has activated.
        /// </summary>
        void DeactivateMainForm(bool deactivate);

        #endregion

        #region Properties
        IWindow ActiveScreenWindow { get; }

        /// <summary>
        /// While true, layout updates of the main window are held back.
        /// </summary>
        bool SuspendLayout
        {
            get;
            set;
        }

        Window MainWindow
        {
            get;
        }
        #endregion

        bool IsMainWindowOnTop();
    }
}
