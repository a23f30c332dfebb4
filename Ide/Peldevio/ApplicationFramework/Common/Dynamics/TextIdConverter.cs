/*
 * Value converter that, at run time, leaves it to the base class to turn a bound value into its
 * Text ID text, and in the designer shows a readable placeholder instead. The placeholder comes
 * from the converter parameter, then the default value, then the bound value, in that order. The
 * IValueConverter and ICloneable members are explicit implementations that forward to the
 * protected methods, and ConvertBack passes values through unchanged.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;


namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    [MappedCFType(typeof(TextIdConverterCF))]
    [DynamicsConverter("Text ID Converter",
  TypeName = "Peldevio.ApplicationFramework.Controls.Dynamics.TextIdDynamicsEditor, ControlsIde",
  Description = "Converts the value to a corresponding Text ID text.")]
    public class TextIdConverter : TextIdConverterCF, IValueConverter, ICloneable, IDynamicsDefaultValue
    {
        #region Properties
        /// <summary>
        /// Used only as the design-time placeholder, and only when no converter parameter is given.
        /// </summary>
        private object defaultValue;
        public virtual object DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
            set
            {
                this.defaultValue = value;
            }
        }
        #endregion

        protected virtual object Clone()
        {
            // Shallow copy: the clone shares the same DefaultValue object.
            return MemberwiseClone();
        }

        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return base.Convert(value, targetType, parameter, culture);
            }
            else
            {
                // In the designer the parameter wins even over DefaultValue: a parameter of 42
                // with a DefaultValue of "x" displays "42". Only when both are null does the bound
                // value's text show, and a null value gives null.
                if (parameter != null)
                {
                    return parameter.ToString();
                }
                else
                {
                    if (DefaultValue != null)
                    {
                        return DefaultValue.ToString();
                    }
                    else
                    {
                        return value != null ? value.ToString() : null;
                    }
                }
            }
        }

        #region Interface Implementations

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the displayed value as it is; there is no reverse lookup from text to Text
            // ID.
            return value;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #region IDynamicsDefaultValue Members

        object IDynamicsDefaultValue.DefaultValue
        {
            get
            {
                return this.DefaultValue;
            }
            set
            {
                this.DefaultValue = value;
            }
        }
        #endregion

        #endregion
    }
}
