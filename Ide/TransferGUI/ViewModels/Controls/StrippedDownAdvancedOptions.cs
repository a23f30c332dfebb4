namespace TransferGUI.ViewModels.Controls
{
    /// <summary>
    /// The downloader's advanced options panel: the same options as <see cref="AdvancedOptions"/>,
    /// of which its view shows only the target address and the transfer password.
    /// </summary>
    internal class StrippedDownAdvancedOptions : AdvancedOptions
    {
    }
}
