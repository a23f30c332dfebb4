namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
	/// <summary>
	/// Marks the web browser control that its script adapter hands to framework code.
	/// </summary>
	public interface IWebBrowserControlInternal
	{
	}

	/// <summary>
	/// The web browser's script adapter as framework code sees it: the typed control it adapts.
	/// </summary>
	public interface IWebBrowserControlAdapter
	{
		IWebBrowserControlInternal AdaptedObject { get; }
	}
}
