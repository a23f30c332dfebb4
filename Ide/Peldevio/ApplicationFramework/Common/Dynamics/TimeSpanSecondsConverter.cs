/*
 * Value converter whose base class does the time-span conversion; this class only chooses which
 * input to hand the base. At run time the bound value goes straight through. In the designer a set
 * DefaultValue replaces the bound value, a null value becomes an empty VariantValue, and a
 * VariantValue is first cast to int.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Common;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	[MappedCFType(typeof(TimeSpanSecondsConverterCF))]
	public class TimeSpanSecondsConverter : TimeSpanSecondsConverterCF, IRawConverter, IValueConverter, ICloneable
	{
		public TimeSpanSecondsConverter()
		{
		}

		public TimeSpanSecondsConverter(object defaultValue)
		{
			this.DefaultValue = defaultValue;
		}

		#region Properties
		/// <summary>
		/// Design-time substitute for the bound value; null means the bound value is used.
		/// </summary>
		private object defaultValue;
		public object DefaultValue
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

		protected override object Convert(object value, Type targetType, object parameter,
		                                  CultureInfo culture)
		{
			object tempValue;
			if (!PeldevioDesignerProperties.IsInDesignMode)
			{
				tempValue = value;
			}
			else if (this.DefaultValue != null)
			{
				tempValue = this.DefaultValue;
			}
			else if (value == null)
			{
				tempValue = new VariantValue();
			}
			else
			{
				VariantValue variantValue = value as VariantValue;
				// Casting to object makes this a plain reference check against null, bypassing any
				// equality operator VariantValue may define. When the input is a variant, the
				// result of its explicit int conversion is passed on instead of the variant
				// itself.
				if ((object)variantValue != null)
				{
					tempValue = (int)variantValue;
				}
				else
				{
					tempValue = value;
				}
			}

		    // Every branch ends here, so the base converter always receives the value chosen
		    // above.
		    return base.Convert(tempValue, targetType, parameter, culture);
		}

		protected virtual object ConvertBack(object value, Type targetType, object parameter,
									  CultureInfo culture)
		{
			return 0;
		}

		#region Interface Implementations

		object IValueConverter.Convert(object value, Type targetType, object parameter,
											  CultureInfo culture)
		{
			return this.Convert(value, targetType, parameter, culture);
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter,
											 CultureInfo culture)
		{
			return this.ConvertBack(value, targetType, parameter, culture);
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
		#endregion
	}
}
