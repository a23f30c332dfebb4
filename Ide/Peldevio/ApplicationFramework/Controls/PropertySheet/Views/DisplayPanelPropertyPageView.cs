namespace Peldevio.ApplicationFramework.Controls.PropertySheet.Views
{
    /// <summary>
    /// The project settings' display panel page (the project's first page, "DisplayPanelPropertyPageTitle");
    /// the property sheet creates it by its type.
    /// </summary>
    public class DisplayPanelPropertyPageView : PropertyPage
    {
    }
}
