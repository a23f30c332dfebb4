namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary
{
    #region Using directives

    using System.Windows;

    #endregion

    /// <summary>
    /// Mouse Momentary until now.
    /// </summary>
    public class NullMomentaryServiceWpf : IMomentaryServiceWpf
    {
        /// <summary>
        /// Handles the PreviewMouseDown and PrevdewMouseUp events of the widget.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        public void Register(DependencyObject dependencyObject)
        {
        }

        /// <summary>
        /// Un registers the specified dependency object.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        public void Unregister(DependencyObject dependencyObject)
        {
        }

        /// <summary>
        /// Handles switching screens during momentary press events.
        /// </summary>
        public void HandleSwitchingScreen()
        {
        }
    }
}
