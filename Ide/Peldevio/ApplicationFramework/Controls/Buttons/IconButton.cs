using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Controls.Buttons
{
    /// <summary>
    /// The icons an <see cref="IconButton"/> can name.
    /// </summary>
    public enum IconButtonType
    {
        None,
        Open
    }

    /// <summary>
    /// Button that names the icon it stands for; without content it shows that name.
    /// </summary>
    public class IconButton : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register(
            "IconType", typeof(IconButtonType), typeof(IconButton), new FrameworkPropertyMetadata(IconButtonType.None, OnIconTypeChanged));

        static IconButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.Button)));
        }

        public IconButtonType IconType
        {
            get { return (IconButtonType)GetValue(IconTypeProperty); }
            set { SetValue(IconTypeProperty, value); }
        }

        private static void OnIconTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IconButton button = (IconButton)d;
            if (button.Content == null && (IconButtonType)e.NewValue != IconButtonType.None)
            {
                button.Content = e.NewValue.ToString();
            }
        }
    }
}
