using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// Screen label: shows its Text; the text controls share its Text and Texts properties by AddOwner.
    /// </summary>
    public class Label : TextBlock
    {
        /// <summary>
        /// The texts chosen by value through the text intervals.
        /// </summary>
        public static readonly DependencyProperty TextsProperty =
            DependencyProperty.Register("Texts", typeof(BindingList<string>), typeof(Label), new FrameworkPropertyMetadata(null));

        public BindingList<string> Texts
        {
            get { return (BindingList<string>)GetValue(TextsProperty); }
            set { SetValue(TextsProperty, value); }
        }
    }
}
