using System.Windows.Controls.Primitives;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// The popup the IDE's floating toolbars derive from (the mini toolbar).
    /// </summary>
    public class CustomPopup : Popup
    {
    }
}
