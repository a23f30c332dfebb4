/*
 * A WPF user control that holds an X and a Y position as text and raises a bubbling
 * PositionChanged routed event whenever either text changes. Both dependency properties share one
 * change callback. That callback leads to RaisePositionChanged, which asks GetPosition for the
 * parsed point. Parent elements can therefore listen for one event instead of watching two
 * properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools
{
    public partial class ScreenActionPositionControl : UserControl
    {
        public static readonly DependencyProperty XPositionProperty;
        public static readonly DependencyProperty YPositionProperty;
        public static readonly RoutedEvent PositionChangedEvent;

        static ScreenActionPositionControl()
        {
            PositionChangedEvent = EventManager.RegisterRoutedEvent(nameof(PositionChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ScreenActionPositionControl));

            // The default is the empty string, which fails integer parsing, so a freshly created
            // control reports a null position.
            XPositionProperty = DependencyProperty.Register(nameof(XPosition), typeof(string), typeof(ScreenActionPositionControl), new FrameworkPropertyMetadata(string.Empty, OnPositionPropertyChanged));

            YPositionProperty = DependencyProperty.Register(nameof(YPosition), typeof(string), typeof(ScreenActionPositionControl), new FrameworkPropertyMetadata(string.Empty, OnPositionPropertyChanged));
        }

        public ScreenActionPositionControl()
        {
            InitializeComponent();
        }

        public string XPosition
        {
            get { return (string)GetValue(XPositionProperty); }
            set { SetValue(XPositionProperty, value); }
        }

        public string YPosition
        {
            get { return (string)GetValue(YPositionProperty); }
            set { SetValue(YPositionProperty, value); }
        }

        public event RoutedEventHandler PositionChanged
        {
            add { AddHandler(PositionChangedEvent, value); }
            remove { RemoveHandler(PositionChangedEvent, value); }
        }

        private static void OnPositionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((ScreenActionPositionControl)sender).RaisePositionChanged();
        }

        private void RaisePositionChanged()
        {
            System.Drawing.Point? position = GetPosition();

            // The position is passed as the event's source argument. Setting X and then Y raises
            // the event twice, and the first time it still uses the old Y.
            RaiseEvent(new RoutedEventArgs(PositionChangedEvent, position));
        }

        /// <summary>
        /// Yields a point only when both texts parse as integers: "12" and "34" give (12, 34),
        /// while "12" and "abc", or any empty text, give null.
        /// </summary>
        private System.Drawing.Point? GetPosition()
        {
            int x;
            if (int.TryParse(XPosition, out x))
            {
                int y;
                if (int.TryParse(YPosition, out y))
                {
                    return new System.Drawing.Point(x, y);
                }
            }

            return null;
        }
    }
}
