/*
 * Takes left-button down and up and button-down moves, passing WPF points for down and move.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IMouseCommandInvoker
    {
        void LeftButtonDown(Point position);
        void LeftButtonUp();
        void ButtonDownMove(Point position);
    }
}
