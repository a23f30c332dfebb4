using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Sets the IDE's design-time properties on a screen object (ScreenObjectDecoratorService implements it).
    /// </summary>
    public interface IScreenObjectDecoratorService
    {
        void SetPropertiesOnFrameworkElement(FrameworkElement item);
    }
}
