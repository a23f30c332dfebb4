using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Peldevio.ApplicationFramework.Tools.Controls
{
    /// <summary>
    /// Zoom slider with a zoom-out button before and a zoom-in button after it. The buttons only
    /// raise ZoomOut and ZoomIn; moving the slider sets Value and raises SliderValueChanged.
    /// </summary>
    public class SliderControl : UserControl
    {
        /// <summary>
        /// The lowest and highest slider values (the zoom list's values run from 5 to 35).
        /// </summary>
        private const double MinimumValue = 1;
        private const double MaximumValue = 40;

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(SliderControl),
            new FrameworkPropertyMetadata(MinimumValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly RoutedEvent SliderValueChangedEvent = EventManager.RegisterRoutedEvent("SliderValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(SliderControl));

        public static readonly RoutedEvent ZoomInEvent = EventManager.RegisterRoutedEvent("ZoomIn", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(SliderControl));

        public static readonly RoutedEvent ZoomOutEvent = EventManager.RegisterRoutedEvent("ZoomOut", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(SliderControl));

        private readonly Slider m_Slider;

        public SliderControl()
        {
            var zoomOutButton = new RepeatButton { Content = "-", Width = 20 };
            var zoomInButton = new RepeatButton { Content = "+", Width = 20 };
            m_Slider = new Slider { Minimum = MinimumValue, Maximum = MaximumValue, Width = 100, VerticalAlignment = VerticalAlignment.Center };
            m_Slider.Value = Value;

            zoomOutButton.Click += (s, e) => RaiseValueEvent(ZoomOutEvent, Value, Value);
            zoomInButton.Click += (s, e) => RaiseValueEvent(ZoomInEvent, Value, Value);
            m_Slider.ValueChanged += (s, e) => Value = e.NewValue;

            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(zoomOutButton);
            panel.Children.Add(m_Slider);
            panel.Children.Add(zoomInButton);
            Content = panel;
        }

        public event RoutedPropertyChangedEventHandler<double> SliderValueChanged
        {
            add { AddHandler(SliderValueChangedEvent, value); }
            remove { RemoveHandler(SliderValueChangedEvent, value); }
        }

        public event RoutedPropertyChangedEventHandler<double> ZoomIn
        {
            add { AddHandler(ZoomInEvent, value); }
            remove { RemoveHandler(ZoomInEvent, value); }
        }

        public event RoutedPropertyChangedEventHandler<double> ZoomOut
        {
            add { AddHandler(ZoomOutEvent, value); }
            remove { RemoveHandler(ZoomOutEvent, value); }
        }

        /// <summary>
        /// Gets or sets the slider value.
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets the lowest value of the slider.
        /// </summary>
        public double Min
        {
            get { return MinimumValue; }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (SliderControl)d;
            control.m_Slider.Value = (double)e.NewValue;
            control.RaiseValueEvent(SliderValueChangedEvent, (double)e.OldValue, (double)e.NewValue);
        }

        private void RaiseValueEvent(RoutedEvent routedEvent, double oldValue, double newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = routedEvent;
            RaiseEvent(args);
        }
    }
}
