namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    /// <summary>
    /// The web browser's script adapter as the framework's own code sees it: the typed control
    /// behind it, where the public AdaptedObject is an object.
    /// </summary>
    internal interface IWebBrowserControlAdapter
    {
        IWebBrowserControlInternal AdaptedObject { get; }
    }
}
