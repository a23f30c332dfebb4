namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The default button of a message box. The values match <see cref="System.Windows.Forms.MessageBoxDefaultButton"/>.
    /// </summary>
    public enum PeldevioMessageBoxDefaultButton
    {
        /// <summary>The first button</summary>
        Button1 = 0,
        /// <summary>No button chosen: the first</summary>
        None = Button1,
        /// <summary>The second button</summary>
        Button2 = 256
    }
}
