/*
 * A WPF converter that makes an element Visible only when the bound icon equals the icon set in
 * MessageBoxIcon, and Collapsed otherwise.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Tools.Messagebox
{
  [ValueConversion(typeof(System.Windows.Forms.MessageBoxIcon), typeof(Visibility))]
  public class MessageBoxIconConverter : IValueConverter
  {
    #region Properties

    /// <summary>
    /// The icon this instance matches; when left unset it is MessageBoxIcon.None.
    /// </summary>
    public System.Windows.Forms.MessageBoxIcon MessageBoxIcon { get; set; }

    #endregion

    #region Methods

    protected virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // A null value throws here when unboxed. Aliased WinForms values compare equal: Error, Hand
      // and Stop are all 16, so an element set to Error is also shown for Stop.
      var iconType = (System.Windows.Forms.MessageBoxIcon)value;
      return MessageBoxIcon.Equals(iconType) ? Visibility.Visible : Visibility.Collapsed;
    }

    #endregion
    #region IValueConverter Members

    /// <summary>
    /// Forwards to the protected virtual Convert, so subclasses can change how values are matched.
    /// </summary>
    object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return Convert(value, targetType, parameter, culture);
    }

    /// <summary>
    /// Only one-way bindings are supported, and a two-way binding throws when it writes back.
    /// </summary>
    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }

    #endregion
  }

}
