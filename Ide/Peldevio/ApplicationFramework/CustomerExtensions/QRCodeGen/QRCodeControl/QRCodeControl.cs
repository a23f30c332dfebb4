using System.Linq;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.CustomerExtensions.QRCodeGen.QRCodeControlCF;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.CustomerExtensions.QRCodeGen.QRCodeControl
{
    /// <summary>
    /// Follow steps 1a or 1b and then 2 to use this custom control in a XAML file.
    ///
    /// Step 1a) Using this custom control in a XAML file that exists in the current project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:Peldevio.ApplicationFramework.CustomerExtensions.QRCodeGen.QRCodeControl"
    ///
    ///
    /// Step 1b) Using this custom control in a XAML file that exists in a different project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:Peldevio.ApplicationFramework.CustomerExtensions.QRCodeGen.QRCodeControl;assembly=Controls"
    ///
    /// You will also need to add a project reference from the project where the XAML file lives
    /// to this project and Rebuild to avoid compilation errors:
    ///
    ///     Right click on the target project in the Solution Explorer and
    ///     "Add Reference"->"Projects"->[Select this project]
    ///
    ///
    /// Step 2)
    /// Go ahead and use your control in the XAML file.
    ///
    ///     <MyNamespace:QRCodeControl/>
    ///
    /// </summary>
    [MappedCFType(typeof(global::Peldevio.ApplicationFramework.CustomerExtensions.QRCodeGen.QRCodeControlCF.QRCodeControlDummyCF))]
    [MappedCFProperty("Background", "BackColor")]
    [MappedCFProperty("BorderBrush", "BorderColor")]
    [MappedCFProperty("Foreground", "ForeColor")]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFProperty("Width", "Width")]
    [MappedCFProperty("Height", "Height")]
    [MappedCFProperty("QRCodeContent", "QRContent")]
    public partial class QRCodeControl : Control
    {
        #region Fields

        private const string DefaultQRContent = @"Default QR Code content";

        /// <summary>
        /// The default is non-empty, but WPF does not run the changed callback for a default value,
        /// so QRBitmap stays null until QRCodeContent is first set to a different value.
        /// </summary>
        public static readonly DependencyProperty QRCodeContentProperty =
            DependencyProperty.Register(name: nameof(QRCodeContent), propertyType: typeof(string), ownerType: typeof(QRCodeControl),
                typeMetadata: new PropertyMetadata(defaultValue: DefaultQRContent, propertyChangedCallback: SetupQRCodeContent));
        /// <summary>
        /// Starts as null; only SetQRBitmap assigns it, from the QRCodeContent changed callback.
        /// </summary>
        public static readonly DependencyProperty QRBitmapProperty =
            DependencyProperty.Register(name: nameof(QRBitmap), propertyType: typeof(BitmapImage), ownerType: typeof(QRCodeControl),
                typeMetadata: new PropertyMetadata(null));

        #endregion

        #region Private members

        static QRCodeControl()
        {
            // Points the default style lookup at this type so the theme template keyed on
            // QRCodeControl applies instead of the plain Control template.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(QRCodeControl), new FrameworkPropertyMetadata(typeof(QRCodeControl)));

            // Runs once per type at first use; it runs again on every Loaded event of every
            // instance.
            GenerateStaticCompressedResourceDictionaryFiles();
        }

        #endregion

        public QRCodeControl()
        {
            // Loaded can fire more than once for an instance, for example when it is removed from
            // and re-added to the visual tree, so the handler can run repeatedly.
            Loaded += QRCodeControl_Loaded;
        }

        public void QRCodeControl_Loaded(object sender, RoutedEventArgs e)
        {
            GenerateStaticCompressedResourceDictionaryFiles();
        }

        private static void SetupQRCodeContent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared, so any owner that is not a QRCodeControl is
            // ignored rather than cast.
            if (!(d is QRCodeControl QReencoder)) return;
            QReencoder.SetQRBitmap(e.NewValue as string);
        }

        private void SetQRBitmap(string newQrContent)
        {
            // Null and empty content are treated alike; the design surface and the runtime are
            // handled in separate branches.
            if (string.IsNullOrEmpty(newQrContent))
            {
                QRBitmap = PeldevioDesignerProperties.IsInDesignMode ? GetEmptyBitmap("Clear QR Code Image") : new BitmapImage();
            }
            else
            {
                QRBitmap = GetEmptyBitmap(newQrContent);
            }
        }

        private BitmapImage GetEmptyBitmap(string bitmapPath)
        {
            return new BitmapImage();
        }

        #region Public properties

        /// <summary>
        /// QRCode content
        /// </summary>
        public string QRCodeContent
        {
            get => (string)GetValue(QRCodeContentProperty);
            set => SetValue(QRCodeContentProperty, value);
        }

        /// <summary>
        /// QRcode visual bitmap
        /// </summary>
        private BitmapImage QRBitmap
        {
            get => (BitmapImage)GetValue(QRBitmapProperty);
            set => SetValue(QRBitmapProperty, value);
        }


        #endregion
    }
}
