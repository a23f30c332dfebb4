namespace Peldevio.ApplicationFramework.Common
{
    using System.Windows.Input;

    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Gets the state of the mouse buttons.
    /// </summary>
    public class MouseInfo : IMouseInfo
    {
        /// <summary>
        /// Gets the state of the left mouse button.
        /// </summary>
        /// <value>The MouseButtonState value.</value>
        MouseButtonState IMouseInfo.LeftButton
        {
            // Reads the current WPF mouse state at each call, so the value is not cached.
            get
            {
                return Mouse.LeftButton;
            }
        }

        /// <summary>
        /// Gets the state of the middle mouse button.
        /// </summary>
        /// <value>The MouseButtonState value.</value>
        MouseButtonState IMouseInfo.MiddleButton
        {
            // Reads the current WPF mouse state at each call, so the value is not cached.
            get
            {
                return Mouse.MiddleButton;
            }
        }

        /// <summary>
        /// Gets the state of the right mouse button.
        /// </summary>
        /// <value>The MouseButtonState value.</value>
        MouseButtonState IMouseInfo.RightButton
        {
            // Reads the current WPF mouse state at each call, so the value is not cached.
            get
            {
                return Mouse.RightButton;
            }
        }
    }
}
