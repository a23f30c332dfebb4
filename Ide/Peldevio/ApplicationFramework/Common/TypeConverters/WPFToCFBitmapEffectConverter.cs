/*
 * Converts WPF bitmap effects into one BitmapEffectCF and leaves every other destination type to
 * the base converter. A BitmapEffectGroup is flattened by applying its children in order to a
 * single result, so a later bevel or drop shadow overwrites the fields set by an earlier one of
 * the same kind. Only bevel and drop-shadow effects set any fields; other effects leave the result
 * as constructed.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media.Effects;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class WPFToCFBitmapEffectConverter : WPFToCFTypeConverter
    {
        public WPFToCFBitmapEffectConverter(ICustomTypeDescriptor parentTypeDescriptor) : base(parentTypeDescriptor)
        {
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(BitmapEffectCF))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            bool cf = destinationType == typeof(BitmapEffectCF);
            if (cf)
            {
                BitmapEffectCF result = new BitmapEffectCF();

                // A null value takes the else branch; it matches neither effect type, so an
                // unchanged result is returned.
                if (value is BitmapEffectGroup)
                {
                    foreach (BitmapEffect child in ((BitmapEffectGroup)value).Children)
                    {
                        this.AssignPropertiesFromBitmapEffects(result, child);
                    }
                }
                else
                {
                    this.AssignPropertiesFromBitmapEffects(result, value);
                }

                return result;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        private void AssignPropertiesFromBitmapEffects(BitmapEffectCF newCFBitmapEffect, object bitmapEffect)
        {
            BevelBitmapEffect bevelBitmapEffect = bitmapEffect as BevelBitmapEffect;

            if (bevelBitmapEffect != null)
            {
                BevelBitmapEffect bevelEffect = (BevelBitmapEffect)bitmapEffect;

                // The angle is truncated to an integer before it becomes a LightAngle, so 45.7
                // gives 45.
                newCFBitmapEffect.BevelLightAngle = (LightAngle)((int)bevelEffect.LightAngle);
                // The width is truncated toward zero, so 5.9 gives 5.
                newCFBitmapEffect.BevelWidth = (int)bevelEffect.BevelWidth;
            }
            else if (bitmapEffect is DropShadowBitmapEffect)
            {
                DropShadowBitmapEffect dropShadowbitmapEffect = (DropShadowBitmapEffect)bitmapEffect;
                // The depth is truncated the same way, so 3.6 gives 3.
                newCFBitmapEffect.ShadowDepth = (int)dropShadowbitmapEffect.ShadowDepth;
            }
        }
    }
}
