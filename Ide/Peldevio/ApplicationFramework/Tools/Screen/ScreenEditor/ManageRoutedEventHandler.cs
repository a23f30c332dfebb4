namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    /// <summary>
    /// Operations for event handling.
    /// </summary>
    internal enum ManageRoutedEventHandler
    {
        /// <summary>
        /// Attach an event handler to an event.
        /// </summary>
        AddHandler,

        /// <summary>
        /// Detach an event handler from an event.
        /// </summary>
        RemoveHandler
    }
}
