namespace Peldevio.ApplicationFramework.Controls.TextIdBrowser
{
    /// <summary>
    /// The text ID editor of the alarm items' text column.
    /// </summary>
    public class AlarmItemTextIdBrowserContainerEdit : TextIdBrowserContainerEdit
    {
    }
}
