/*
 * Extends the WPF group box with a string Text dependency property that is kept in step with
 * Content. Attributes describe the control to the designer and map its properties and script
 * adapter. The static constructor gives every instance a black one-pixel border by default. It
 * also registers Text with a change callback that pushes strings into Content, while
 * OnContentChanged pushes Content back into Text, so either side can be set first.
 */
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api;
using Peldevio.ApplicationFramework.Attributes;
using Core.Component.Api.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;
using System.Windows.Automation.Peers;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.WindowsControls
{
    /// <summary>
    /// GroupBox
    /// </summary>
    [ControlMetadata(typeof(GroupBox), DefaultWidth = 400, DefaultHeight = 400, DisplayName = "GroupBoxObject", GroupName = "ObjectsGalleryGroupNameWindowsControls", FontIconUniCodeCharacter = "\uF320", IsKeyPanelType = true)]
    [HelpID("objects.html#group-box-object")]
    [MappedCFType(typeof(Peldevio.ApplicationFramework.Controls.Controls.GroupBox))]
    [MappedCFProperty("Foreground", "ForeColor")]
    [MappedCFProperty("Background", "BackColor")]
    [MappedCFProperty("FontSize", "FontSizePixels")]
    [MappedCFProperty("FontWeight", "Bold")]
    [MappedCFProperty("FontStyle", "Italic")]
    [ScriptAdapter(typeof(WindowsContentControlAdapter))]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFProperty("Content", "Text")]
    [NoDefaultDataItem]
    public class GroupBox : System.Windows.Controls.GroupBox, IFontInitialInfo
    {
        public static readonly DependencyProperty TextProperty;

        static GroupBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GroupBox), new FrameworkPropertyMetadata(typeof(GroupBox)));
            Control.BorderBrushProperty.OverrideMetadata(typeof(GroupBox), new FrameworkPropertyMetadata(Brushes.Black));
            Control.BorderThicknessProperty.OverrideMetadata(typeof(GroupBox), new FrameworkPropertyMetadata(new Thickness(1, 1, 1, 1)));

            // Text defaults to an empty string. A change triggers a new measure pass and is copied
            // into Content, except a null Text while Content holds a non-string value.
            FrameworkPropertyMetadata metadata
               = new FrameworkPropertyMetadata(string.Empty,
                   FrameworkPropertyMetadataOptions.AffectsMeasure,
                   delegate (DependencyObject source, DependencyPropertyChangedEventArgs args)
                   {
                       // The metadata is registered for GroupBox, so the callback receives a
                       // GroupBox or a type derived from it.
                       GroupBox box = source as GroupBox;
                       // Example: Content holds a Button and OnContentChanged sets Text to null;
                       // the test fails, so the Button stays in place instead of being replaced by
                       // null.
                       if (args.NewValue != null || box.Content is string)
                           box.Content = args.NewValue as string;
                   });
            // AddOwner reuses the identity of the TextBlock Text property rather than registering
            // a new one, and this metadata supplies the default, measure flag and callback for
            // GroupBox.
            TextProperty = TextBlock.TextProperty.AddOwner(typeof(GroupBox), metadata);
        }

        [DisplayName("Property_Text")]
        [Browsable(true)]
        [PeldevioLocalizable(true)]
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets a composite string that specifies how to format the Header property.
        /// </summary>
        /// <remarks>
        /// When Header is a double and HeaderStringFormat is "{0:f2}", the resulting string will show only 2 decimal places.
        /// </remarks>
        [DisplayName("Property_HeaderStringFormat")]
        [Bindable(false)]
        [Category("PropertyCategory_Content")]
        public new string HeaderStringFormat
        {
            // Redeclared only to attach designer attributes; reads and writes go straight to the
            // base property, so its value and behavior are unchanged.
            get { return base.HeaderStringFormat; }
            set { base.HeaderStringFormat = value; }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // Content that is not a string gives a null Text. The round trip ends because writing
            // the string Text already holds raises no further change: setting Text to "A" copies
            // "A" into Content, which writes "A" back to Text unchanged.
            this.Text = this.Content as string;
        }

        /// <summary>
        /// Explicit interface members, stored per instance and not read anywhere in this class.
        /// </summary>
        FontFamily IFontInitialInfo.InitialFont { get; set; }

        double IFontInitialInfo.InitialFontSize { get; set; }
    }
}
