namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    /// <summary>
    /// The web browser control as the framework's own code sees it through its script adapter.
    /// </summary>
    internal interface IWebBrowserControlInternal
    {
    }
}
