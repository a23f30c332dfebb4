using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A very simple minimum set of mouseButtons that is greatly inspired by <see cref="MouseButtonState"/>.
    /// </summary>
    public interface IMouseInfo
    {
        /// <summary>
        /// The state of each button.
        /// </summary>
        MouseButtonState LeftButton { get; }
        MouseButtonState MiddleButton { get; }
        MouseButtonState RightButton { get; }
    }
}
