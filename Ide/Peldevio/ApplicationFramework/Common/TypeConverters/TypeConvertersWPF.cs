/*
 * Supplies converters for the framework's custom types: design-time serialization into
 * constructor-based instance descriptors, text parsing, and WPF binding conversions. Two
 * converters build a lambda `currentInstance => new T(currentInstance.ExpressionName)` and hand it
 * to the base class, falling back to a static descriptor when the name is empty. The bitmap-effect
 * and brush converters pick the parameterless constructor for empty values and a three-argument
 * constructor otherwise. The remaining classes adjust HSL luminance of WPF colors, floor doubles
 * to int, and map a ScreenBorderStyle value to a bool for bindings.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    /// <summary>
    /// Describes a TextIdConverterCF as a call to its single-string constructor, fed with the
    /// instance's own ExpressionName.
    /// </summary>
    public class TextIdConverterCFTypeConverter : InstanceDescriptorTypeConverter<TextIdConverterCF>
    {
        protected override InstanceDescriptor CreateInstanceDescriptor(TextIdConverterCF currentInstance)
        {
            // Without a name there is nothing to pass to the string constructor, so the base
            // class's CreateStaticInstanceDesciptor is used instead.
            if (string.IsNullOrEmpty(currentInstance.ExpressionName))
                return CreateStaticInstanceDesciptor();
            var currentInstanceParameter = Expression.Parameter(typeof(TextIdConverterCF), "currentInstance");
            // NonPublic is included so a non-public string constructor is still found; if none
            // exists the result is null and Expression.New throws.
            var constructor = typeof(TextIdConverterCF).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null,
                                                                       new[] { typeof(string) }, null);
            // The getter is looked up on ConverterBaseCF by its accessor name get_ExpressionName,
            // and Expression.Property accepts that MethodInfo directly; a failed lookup yields
            // null and makes Expression.Property throw.
            var expressions = new Expression[]
                              {
                                  Expression.Property(currentInstanceParameter,
                                                      typeof(ConverterBaseCF).GetMethod("get_ExpressionName", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null,
                                                                                        new Type[] { }, null))
                              };
            var newExpression = Expression.New(constructor, expressions);
            // The lambda's parameter must be the same ParameterExpression object used inside the
            // property access, otherwise the tree has an unbound parameter.
            var lambdaExpression = Expression.Lambda<Func<TextIdConverterCF, TextIdConverterCF>>(
                newExpression,
                new[]
                {
                    currentInstanceParameter
                });
            return GetInstanceDescriptorFromConstructor(currentInstance, lambdaExpression, true);
        }
    }

    /// <summary>
    /// Mirrors TextIdConverterCFTypeConverter step for step; only the target type
    /// VariantValueConverterCF differs, so both must keep the same constructor signature and
    /// ExpressionName getter.
    /// </summary>
    public class VariantValueConverterCFTypeConverter : InstanceDescriptorTypeConverter<VariantValueConverterCF>
    {
        protected override InstanceDescriptor CreateInstanceDescriptor(VariantValueConverterCF currentInstance)
        {
            if (string.IsNullOrEmpty(currentInstance.ExpressionName))
                return CreateStaticInstanceDesciptor();
            var currentInstanceParameter = Expression.Parameter(typeof(VariantValueConverterCF), "currentInstance");
            var constructor = typeof(VariantValueConverterCF).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null,
                                                                             new[] { typeof(string) }, null);
            var expressions = new Expression[]
                              {
                                  Expression.Property(currentInstanceParameter,
                                                      typeof(ConverterBaseCF).GetMethod("get_ExpressionName", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null,
                                                                                        new Type[] { }, null))
                              };
            var newExpression = Expression.New(constructor, expressions);
            var lambdaExpression = Expression.Lambda<Func<VariantValueConverterCF, VariantValueConverterCF>>(
                newExpression,
                new[]
                {
                    currentInstanceParameter
                });
            return GetInstanceDescriptorFromConstructor(currentInstance, lambdaExpression, true);
        }
    }

    /// <summary>
    /// Converts BitmapEffectCF from comma-separated text and into an InstanceDescriptor for code
    /// serialization.
    /// </summary>
    public class BitmapEffectCFConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// A null value returns null here instead of reaching the base class, whose ConvertFrom
        /// throws NotSupportedException for input it cannot handle.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var stringValue = value as string;
            if (stringValue != null)
                return ConvertFromString((string)value);
            if (value == null)
                return null;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");
            // Any other value or destination, such as string, is left to the base TypeConverter.
            if (destinationType == typeof(InstanceDescriptor) && value is BitmapEffectCF)
                return ConvertToInstanceDescriptor((BitmapEffectCF)value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        private static InstanceDescriptor ConvertToInstanceDescriptor(BitmapEffectCF bitmapEffectCF)
        {
            ConstructorInfo constructor;
            object[] arguments;

            // Empty effects are described by the parameterless constructor so no bevel or shadow
            // values are written out.
            if (bitmapEffectCF.IsEmpty)
            {
                constructor = typeof(BitmapEffectCF).GetConstructor(new Type[] { });
                arguments = new object[] { };
            }
            else
            {
                var argumentTypes = new[]
                                    {
                                        typeof(int),
                                        typeof(int),                                       
                                        typeof(LightAngle),                                       
                                    };
                constructor = typeof(BitmapEffectCF).GetConstructor(argumentTypes);
                // Argument order must match the (int, int, LightAngle) signature above; a mismatch
                // in either place makes GetConstructor return null.
                arguments = new object[] { bitmapEffectCF.BevelWidth, bitmapEffectCF.ShadowDepth, bitmapEffectCF.BevelLightAngle};
            }

            // The true flag tells the serializer the constructor call fully reproduces the object.
            return new InstanceDescriptor(constructor, arguments, true);
        }

        /// <summary>
        /// Expects "width, depth, angle", such as "4, 2, " followed by a LightAngle name matched
        /// case-insensitively; the numbers are parsed with Int32.Parse, and any parts after the
        /// third are ignored. Too few parts, a non-number or an unknown angle throws inside the
        /// try, and the exception is swallowed so the method returns null.
        /// </summary>
        private BitmapEffectCF ConvertFromString(string input)
        {
            BitmapEffectCF bitmapEffect = null;
            try
            {
                var arguments = input.Split(',');
                var bevelWidth = Int32.Parse(arguments[0].Trim());
                var shadowDepth = Int32.Parse(arguments[1].Trim());
                var bevelLightAngle = (LightAngle)Enum.Parse(typeof(LightAngle), arguments[2].Trim(), true);
                bitmapEffect = new BitmapEffectCF(bevelWidth, shadowDepth, bevelLightAngle);
            }
            catch (Exception)
            {
            }
            return bitmapEffect;
        }
    }

    public partial class BrushCFConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// BrushCF values are serialized as constructor calls via the InstanceDescriptor branch in
        /// ConvertTo.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Strings go to ConvertFromString; unlike the bitmap converter, null is not special-cased
        /// and reaches the base class.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
                return ConvertFromString((string)value);
            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");
            if (destinationType == typeof(InstanceDescriptor) && value is BrushCF)
                return ConvertToInstanceDescriptor((BrushCF)value);
            return base.ConvertTo(context ,culture, value, destinationType);
        }
        
        /// <summary>
        /// The constructor is looked up with System.Drawing.Color, not the WPF Color, so StartColor
        /// and EndColor must be of that type for the lookup and arguments to agree.
        /// </summary>
        private static InstanceDescriptor ConvertToInstanceDescriptor(BrushCF brushCF)
        {
            ConstructorInfo constructor;
            object[] arguments;

            if (brushCF.IsEmpty)
            {
                constructor = typeof(BrushCF).GetConstructor(new Type[] { });
                arguments = new object[] { };
            }
            else
            {
                var argumentTypes = new[]
                                    {
                                        typeof(System.Drawing.Color),
                                        typeof(System.Drawing.Color),                                       
                                        typeof(FillDirection),                                       
                                    };
                constructor = typeof(BrushCF).GetConstructor(argumentTypes);
                arguments = new object[] { brushCF.StartColor, brushCF.EndColor,brushCF.FillDirection };
            }

            return new InstanceDescriptor(constructor, arguments, true);
        }

    }

    /// <summary>
    /// Adapts the RGB-based ColorSpaceConverter helpers to WPF Color values by passing the R, G and
    /// B channels.
    /// </summary>
    public class ColorSpaceConverterFX : ColorSpaceConverter
    {
        public static HSL ColorToHSL(Color color)
        {
            return ColorSpaceConverter.RGBtoHSL(color.R, color.G, color.B);
        }

        /// <summary>
        /// Converts to HSL, replaces only the luminance and converts back; the result is always
        /// fully opaque because Color.FromRgb sets alpha to 255, whatever the input alpha was.
        /// </summary>
        public static Color ChangeLuminance(Color color, double luminance)
        {
            var hsl = ColorToHSL(color);
            hsl.Luminance = luminance;
            var rgb = ColorSpaceConverter.HSLtoRGB(hsl.Hue, hsl.Saturation, hsl.Luminance);
            return Color.FromRgb((byte)rgb.Red, (byte)rgb.Green, (byte)rgb.Blue);
        }

        /// <summary>
        /// Shifts luminance by the same amount both ways, for example 0.5 with a variation of 0.2
        /// gives 0.7 and 0.3; nothing here clamps the shifted values, so out-of-range luminance is
        /// left to HSLtoRGB.
        /// </summary>
        public static void GetLightAndDarkColorVariations(Color color, double luminanceVariation, out Color lightColor, out Color darkColor)
        {
            var hsl = ColorToHSL(color);
            lightColor = ChangeLuminance(color, hsl.Luminance + luminanceVariation);
            darkColor = ChangeLuminance(color, hsl.Luminance - luminanceVariation);
        }

        public static double GetLuminance(Color color)
        {
            var hsl = ColorToHSL(color);
            return hsl.Luminance;
        }
    }

    /// <summary>
    /// Converts a double to int by rounding toward negative infinity, so 2.7 becomes 2 and -2.3
    /// becomes -3.
    /// </summary>
    public class DoubleFloorConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(int))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");
            // The value must be a boxed double; ints, floats and decimals fall through to the base
            // class.
            if (destinationType == typeof(int) && value is Double)
                return ConvertToInt((double)value);
            return base.ConvertTo(context, culture, value, destinationType);
        }
        
        /// <summary>
        /// Convert.ToInt32 throws OverflowException for NaN or for floored values outside the int
        /// range.
        /// </summary>
        private static int ConvertToInt(double value)
        {
            return Convert.ToInt32(Math.Floor(value));
        }
    }

    [ValueConversion(typeof(ScreenBorderStyle), typeof(bool))]
    public class ScreenBorderStylesToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Returns null unless the target is bool or bool?, otherwise true exactly when the bound
        /// value equals the parameter. Both value and parameter must be boxed ScreenBorderStyle
        /// values, or the casts throw InvalidCastException.
        /// </summary>
        protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool))
            {
                if (targetType != typeof(bool?))
                    return null;
            }
            var parameterAsStyle = (ScreenBorderStyle)parameter;
            return (ScreenBorderStyle)value == parameterAsStyle;
        }

        /// <summary>
        /// A true input yields the parameter as the new style; false yields null.
        /// </summary>
        protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(ScreenBorderStyle))
                return null;
            return System.Convert.ToBoolean(value) ? parameter : null;
        }

        /// <summary>
        /// The interface members forward to the protected virtual methods so derived classes can
        /// override the conversion logic.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(value, targetType, parameter, culture);
        }
    }
}
