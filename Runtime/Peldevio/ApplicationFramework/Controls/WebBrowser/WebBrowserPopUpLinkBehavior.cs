namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    /// <summary>
    /// What happens when a page tries to open a pop-up link.
    /// </summary>
    public enum WebBrowserPopUpLinkBehavior
    {
        Block,
        Navigate,

        /// <summary>
        /// The browser's own handling of pop-up links (what a new web browser control starts with).
        /// </summary>
        Default
    }
}
