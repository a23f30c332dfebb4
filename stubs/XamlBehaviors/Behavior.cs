// Stand-in for Microsoft.Xaml.Behaviors.Behavior<T> (Microsoft.Xaml.Behaviors.Wpf, not served): the same behavior as the Blend SDK's, attached with Attach/Detach.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>A behavior for elements of type <typeparamref name="T"/>.</summary>
    public abstract class Behavior<T> : System.Windows.Interactivity.Behavior<T> where T : DependencyObject
    {
    }
}
