/*
 * Holds a bevel effect's style and width as dependency properties on a Freezable, and converts
 * that data into a BitmapEffectCF or its string form through the attached type converter. The
 * converter maps style None to an empty effect, LowProfile to a northwest light angle and any
 * other style to north, and passes the width truncated to an integer.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.ComponentModel;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;

namespace Peldevio.ApplicationFramework.Common.Bevel
{
  /// <summary>
  /// Encapsulates bevel effect data
  /// </summary>
  [DebuggerDisplay("Style: {Style}, Width: {Width}")]
  [TypeConverter(typeof(BevelEffectInfoTypeConverter))]
  public class BevelEffectInfo : Freezable
  {
    #region Public Properties

    /// <summary>
    /// Defaults to 20.0; conversion casts it to int, so a width of 20.7 yields an effect width of
    /// 20.
    /// </summary>
    public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(BevelEffectInfo), new PropertyMetadata(20.0));

    public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style", typeof(BevelStyle), typeof(BevelEffectInfo), new PropertyMetadata(BevelStyle.None));

    #endregion
    #region Abstract Method Overrides

    /// <summary>
    /// Freezable needs this to produce a fresh instance of the same type when the object is cloned
    /// or frozen.
    /// </summary>
    protected override Freezable CreateInstanceCore()
    {
      return new BevelEffectInfo();
    }

    #endregion
    #region Class Properties

    public BevelStyle Style
    {
      get { return (BevelStyle)GetValue(StyleProperty); }
      set { SetValue(StyleProperty, value); }
    }

    public double Width
    {
      get { return (double)GetValue(WidthProperty); }
      set { SetValue(WidthProperty, value); }
    }

    #endregion
  }
  
  public class BevelEffectInfoTypeConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(BitmapEffectCF))
        return true;
      else
        return base.CanConvertTo(context, destinationType); 
    }

    /// <summary>
    /// A null value returns null before the destination type is checked; unhandled value or
    /// destination types fall through to the base converter.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (value == null)
        return null;

      if (destinationType == typeof(BitmapEffectCF))
      {
        if (value is BevelEffectInfo)
          return ConvertToBitmapEffectCF(value as BevelEffectInfo);
      }

      // The string form is the ToString of the converted effect, so a None style gives the string
      // of BitmapEffectCF.Empty.
      if (destinationType == typeof(string))
        if (value is BevelEffectInfo)
          return ConvertToBitmapEffectCF((value as BevelEffectInfo)).ToString();

      return base.ConvertTo(context, culture, value, destinationType);
    }

    private BitmapEffectCF ConvertToBitmapEffectCF(BevelEffectInfo value)
    {
      BevelEffectInfo bei = ((BevelEffectInfo) value);

      // Width is ignored here: any width with style None gives the empty effect.
      if (bei.Style == BevelStyle.None)
        return BitmapEffectCF.Empty;

      // Every style other than None and LowProfile keeps the north light angle.
      LightAngle la = LightAngle.North;
      if (bei.Style == BevelStyle.LowProfile)
        la = LightAngle.Northwest;


      return new BitmapEffectCF((int)bei.Width, 0, la);
    }
  }
}
