/*
 * Action template with display name, description, image, stored actions data text and the
 * resulting action list.
 */
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IActionTemplate
    {
        string DisplayName { get; set; }
        string Description { get; set; }
        string ImageUri { get; set; }
        string ActionsData { get; set; }
        ImageSource ImageSource { get; }
        ActionList Actions { get; }
    }
}
