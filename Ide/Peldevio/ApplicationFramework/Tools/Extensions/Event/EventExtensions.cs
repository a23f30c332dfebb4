/*
 * Builds a SizeChangedEventArgs for an element by reflection, since the type offers no public
 * constructor. It passes a SizeChangedInfo holding newSize with both changed flags false, then
 * tags the args as SizeChanged.
 */
using System.Reflection;
using System.Windows;

// ReSharper disable once CheckNamespace
namespace Peldevio.ApplicationFramework.Tools.Extensions.Event
{
    public static class EventExtensions
    {
        public static SizeChangedEventArgs CreateSizeChangedEventArgs(this FrameworkElement element, Size newSize)
        {
            ConstructorInfo constructor = typeof(SizeChangedEventArgs).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)[0];
            SizeChangedEventArgs eventArgs =
                (SizeChangedEventArgs) constructor.Invoke(new object[] {element, new SizeChangedInfo(element, newSize, false, false)});
            eventArgs.RoutedEvent = FrameworkElement.SizeChangedEvent;
            return eventArgs;
        }
    }
}
