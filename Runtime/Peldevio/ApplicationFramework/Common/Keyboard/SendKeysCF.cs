namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    /// <summary>
    /// Sends keystrokes to the window that has the focus.
    /// </summary>
    internal static class SendKeysCF
    {
        /// <summary>
        /// Sends the keys, written as Windows Forms' <see cref="System.Windows.Forms.SendKeys"/> reads them.
        /// </summary>
        public static void Send(string keys)
        {
            System.Windows.Forms.SendKeys.Send(keys);
        }
    }
}
