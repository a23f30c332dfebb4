using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces.KeyPanel
{
    /// <summary>
    /// The key panel settings the screens' navigators use.
    /// </summary>
    public interface IKeyPanelConfigService
    {
        /// <summary>
        /// The width of the cursor that marks the selected object.
        /// </summary>
        int RuntimeCursorWidth { get; }

        /// <summary>
        /// The colour of the cursor that marks the selected object.
        /// </summary>
        Color RuntimeCursorColor { get; }
    }
}
