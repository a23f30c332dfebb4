namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    /// <summary>
    /// What happens when a page tries to open a pop-up link.
    /// </summary>
    public enum WebBrowserPopUpLinkBehavior
    {
        Block,
        Navigate
    }
}
