/*
 * Pairs a target element and one of its dependency properties with a value; all three are
 * settable.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IBindingItemForDependencyProperty
    {
        FrameworkElement TargetElement { get; set; }
        DependencyProperty TargetProperty { get; set; }
        object Value { get; set; }
    }
}
