namespace Peldevio.ApplicationFramework.Controls.TextIdBrowser
{
    /// <summary>
    /// The text ID editor of the multi-language designer's grids.
    /// </summary>
    public class MultiLanguageTextIdBrowserContainerEdit : TextIdBrowserContainerEdit
    {
    }
}
