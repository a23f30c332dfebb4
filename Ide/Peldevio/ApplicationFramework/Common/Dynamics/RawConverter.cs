/*
 * Value converter for WPF bindings. The base class does the real conversion, but while the
 * designer is active this class feeds it preview values. Both IValueConverter entry points and
 * ICloneable are explicit implementations that forward to overridable protected methods. The
 * default value is exposed directly and through IDynamicsDefaultValue, and both are backed by one
 * field.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;


namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    [MappedCFType(typeof(RawConverterCF))]
    public class RawConverter : RawConverterCF, IRawConverter, IValueConverter, ICloneable, IDynamicsDefaultValue
    {
        #region Constructors
        public RawConverter()
            : base()
        {
        }

        public RawConverter(object defaultValue)
            : base()
        {
            this.DefaultValue = defaultValue;
        }
        #endregion

        #region Properties
        /// <summary>
        /// In design mode this replaces the bound value; null means the bound value is used.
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
            // MemberwiseClone is shallow, so the clone shares the same DefaultValue object rather
            // than a copy of it.
            return MemberwiseClone();
        }

        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Outside design mode the bound value goes to the base converter unchanged. In design
            // mode the order is DefaultValue, then the incoming value, then an empty VariantValue,
            // so the base never receives null there. For example, a DefaultValue of 5 with a bound
            // value of 12 converts 5.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return base.Convert(value, targetType, parameter, culture);
            }
            else
            {
                if (this.DefaultValue != null)
                {
                    return base.Convert(this.DefaultValue, targetType, parameter, culture);
                }
                else
                {
                    return value != null
                               ? base.Convert(value, targetType, parameter, culture)
                               : base.Convert(new VariantValue(), targetType, parameter, culture);
                }
            }
        }

        protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {            
            // Only a VariantValue input is converted to targetType with Convert.ChangeType. Any
            // other value, including null, is returned as it came in.
            return value as VariantValue != null ? System.Convert.ChangeType(value, targetType) : value;
        }

        #region Interface Implementations
        
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(value, targetType, parameter, culture);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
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
