using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Represents a <see cref="Peldevio.ApplicationFramework.Controls.Controls.Scale"/> that support ticks with different length depend on placement.
    /// </summary>
    /// <remarks>
    /// The <see cref="Peldevio.ApplicationFramework.Controls.Controls.Scale"/> is classified as <see cref="Peldevio.ApplicationFramework.Controls.Controls.ScaleType"/>
    /// and supports ticks with different length depend on placement please see the following figure.
    /// <list type="number">
    /// <item>
    /// <description>ScaleTickPlacement define which with ticks need to be display on <see cref="Peldevio.ApplicationFramework.Controls.Controls.ScaleTickPlacement"/>.
    /// </description>
    /// </item>
    /// <item>
    /// <description>ScaleTickPlacement define the color of tick-mark of <see cref="Peldevio.ApplicationFramework.Controls.Controls.TickBrush"/>.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// If <see cref="Peldevio.ApplicationFramework.Controls.Controls.MinorScale.MinorTickCount"/> is 0 means,
    /// the tick count between major ticks 0.
    /// </description>
    /// </item>
    /// <item>
    /// <description>MinorScale : Negative value is allowed.
    /// And the tick positions move in for inside the scale range when setting negative value.
    /// </description>
    /// </item>
    /// </list>
    /// <image url="..\Controls.Image\Scale.png"/>
    /// </remarks>
    /// <example>
    /// The sample demonstrates how to apply color with ticks with different length depend on placement.
    /// <code lang="XAML" title="XAML - Set property MinorTickBrush and MajorTickBrush in a MinorScale Element."
    /// contributors="1,2">
    /// <![CDATA[
    /// <Controls:MinorScale MajorTickCount="10"
    ///                           MajorTickBrush="Red"
    ///                               MinorTickCount="20"
    ///                               MinorTickBrush="Blue"
    ///                               VerticalAlignment="Center">
    /// ]]>
    /// </code>
    /// <code lang="C#" title="C# - Create new MinorScale Element and set property MinorTickBrush and MajorTickBrush."
    /// contributors="1,2">
    /// <![CDATA[
    /// MinorScale r = new MinorScale();
    /// r.MajorTickCount = 10;
    /// r.MajorTickBrush = Brushes.Red;
    /// r.MinorTickCount = 20;
    /// r.MinorTickBrush = Brushes.Blue;
    /// r.VerticalAlignment = VerticalAlignment.Center;
    /// ]]>
    /// </code>
    /// </example>
    public class MinorScale : Scale
    {
        /// <summary>
        /// <see cref="Peldevio.ApplicationFramework.Controls.Controls.MinorScale.MajorTickCount"/> and
        /// <see cref="Peldevio.ApplicationFramework.Controls.Controls.MinorScale.MinorTickCount"/> will not take effect until rendering.
        /// </summary>
        private static void OnMajorMinorTickCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MinorScale)d).AddTicks();
        }

        /// <summary>
        /// Identifies the <see cref="Peldevio.ApplicationFramework.Controls.Controls.MinorScale.MajorTickCount"/>
        /// attached property.
        /// </summary>
        public static readonly DependencyProperty MajorTickCountProperty = MajorScale.MajorTickCountProperty.AddOwner(
            typeof(MinorScale),
            new FrameworkPropertyMetadata(OnMajorMinorTickCountChanged, OnCoerceMajorTickCount));

        /// <summary>
        /// Identifies the <see cref="Peldevio.ApplicationFramework.Controls.Controls.MinorScale.MinorTickCount"/>
        /// attached property.
        /// </summary>
        public static readonly DependencyProperty MinorTickCountProperty = DependencyProperty.Register(
            "MinorTickCount",
            typeof(int),
            typeof(MinorScale),
            new FrameworkPropertyMetadata(
                4,
                FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(OnMajorMinorTickCountChanged)));

        /// <summary>
        /// Called when major tick count is changed and makes sure that its value is never less than 3.
        /// </summary>
        private static object OnCoerceMajorTickCount(DependencyObject d, object value)
        {
            // Values below 3 are raised to 3, so a scale always has at least a start, a middle and
            // an end major tick; a set value of 1 reads back as 3.
            if ((int)value < 3)
            {
                return 3;
            }

            // Three or more passes through unchanged; the coercion sets only a floor, with no
            // upper bound.
            return value;
        }

        /// <summary>
        /// Gets or sets a count value that determines how many big tick are going to be drawn.
        /// </summary>
        /// <value>Big tick count, integer larger or equals to three.</value>
        public int MajorTickCount
        {
            get
            {
                return (int)GetValue(MajorTickCountProperty);
            }

            set
            {
                SetValue(MajorTickCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a count value that determines how many small ticks are going to be drawn between the big ticks.
        /// </summary>
        /// <value>Small tick count, any integer.</value>
        public int MinorTickCount
        {
            get
            {
                return (int)GetValue(MinorTickCountProperty);
            }

            set
            {
                // Negative and zero values are accepted here without coercion; both flow straight
                // into TotalTickCount, so a negative count gives a negative total.
                SetValue(MinorTickCountProperty, value);
            }
        }

        /// <summary>
        /// Gets the total tick number shown on the scale.
        /// </summary>
        protected override int TotalTickCount
        {
            get
            {
                // Minor ticks are counted per gap between major ticks, and there is one gap fewer
                // than there are major ticks. With 10 major and 4 minor ticks this gives 4 * 9 =
                // 36.
                return this.MinorTickCount * (this.MajorTickCount - 1);
            }
        }
    }
}
