/*
 * Hosts the registration window and a multi-value converter that judges entered keys with a
 * KeyValidator; the converter only works from source to target.
 */
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Tools.Registration
{
    /// <summary>
    /// A WPF window that shows the remaining trial time and lets the user enter a registration key.
    /// </summary>
    public partial class LicenseRegistrationWindow
    {
        public LicenseRegistrationWindow()
        {
            InitializeComponent();
        }
    }

    internal partial class ValidRegistrationConverter : IMultiValueConverter
    {
        private readonly KeyValidator _keyValidator;

        public ValidRegistrationConverter()
        {
            // This resolves the brand service from the service container when XAML creates the
            // converter, so the service must already be registered by then.
            _keyValidator = new KeyValidator();
        }

        protected virtual object[] ConvertBack(object value, System.Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }

        #region IMultiValueConverter Member

        /// <summary>
        /// The explicit interface members forward to the class's own Convert and ConvertBack, so a
        /// subclass can override ConvertBack.
        /// </summary>
        object IMultiValueConverter.Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert(values, targetType, parameter, culture);
        }

        object[] IMultiValueConverter.ConvertBack(object value, System.Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ConvertBack(value, targetType, parameter, culture);
        }

        #endregion
    }
}
