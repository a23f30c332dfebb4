using System.Windows;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.HotSpot
{
    /// <summary>
    /// Service to manage hot spotting elements. Hot spotting is using a think border and a half transparent background to
    /// middlight the edge of the element.
    /// </summary>
    public interface IHotSpotService
    {
        /// <summary>
        /// Hotspot the element (middlight it with a think border and a half transparent background).
        /// </summary>
        /// <param name="element">Element to hot spot.</param>
        /// <param name="enterEditMode">Determines if the element has to enter edit mode.</param>
        void ShowHotSpot(UIElement element, bool enterEditMode);

        /// <summary>
        /// Remove the hot spot from the element.
        /// </summary>
        /// <param name="element">Element for which to remove the hot spot.</param>
        void HideHotSpot(UIElement element);

        /// <summary>
        /// Preview key down event.
        /// </summary>
        /// <param name="element">Element on which the key down event is fired.</param>
        /// <param name="e">Key event arguments.</param>
        void PreviewKeyDown(UIElement element, KeyEventArgs e);

        /// <summary>
        /// Indicates if the designer is in edit mode.
        /// </summary>
        bool IsInEditMode { get; }
    }
}
