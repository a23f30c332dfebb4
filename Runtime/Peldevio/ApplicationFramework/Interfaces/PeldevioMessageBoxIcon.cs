namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The icon a message box shows. The values match <see cref="System.Windows.Forms.MessageBoxIcon"/>;
    /// <see cref="FlashWindow"/> is added to an icon.
    /// </summary>
    public enum PeldevioMessageBoxIcon
    {
        /// <summary>No icon</summary>
        None = 0,
        /// <summary>Hand</summary>
        Hand = 16,
        /// <summary>Stop</summary>
        Stop = Hand,
        /// <summary>Error</summary>
        Error = Hand,
        /// <summary>Critical</summary>
        Critical = Hand,
        /// <summary>Question</summary>
        Question = 32,
        /// <summary>Exclamation</summary>
        Exclamation = 48,
        /// <summary>Warning</summary>
        Warning = Exclamation,
        /// <summary>Attention</summary>
        Attention = Exclamation,
        /// <summary>Asterisk</summary>
        Asterisk = 64,
        /// <summary>Information</summary>
        Information = Asterisk,
        /// <summary>Flashes the window while the message box is shown</summary>
        FlashWindow = 256
    }
}
