/*
 * Maps a numeric value to a brush through a list of intervals. Convert turns the input into a
 * double, runs it through the expression, and asks BrushIntervalMapper for the BrushCF of the
 * matching interval. A Color target gets that brush's StartColor, design mode gets the brush
 * itself, and otherwise a clone is returned. The three small classes close the generic interval,
 * list and mapper types over BrushCF.
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using Core.Component.Api.ComponentModel;
    using Core.Controls.Api.Bindings.PropertyBinders;

    using Interfaces;
    using Designer;
    using Core.Controls.Api.Designer;
    using Graphics.Logic;

    public class BrushCFInterval : IntervalCF<BrushCF>{    }

    public class BrushCFIntervalList : System.ComponentModel.BindingList<BrushCFInterval>{   }

    public class BrushCFIntervalMapper : IntervalMapper<BrushCF, BrushCFInterval, BrushCFIntervalList>{}

    public class BrushDynamicsConverterCF : ConverterBaseCF, IValueConverterCF, IExpressionConverter, IExpressionName
    {
        /// <summary>
        /// Created in the constructor, so Convert has a mapper before the property is ever
        /// assigned.
        /// </summary>
        private BrushCFIntervalMapper brushIntervalMapper;

        public BrushDynamicsConverterCF()
        {
            brushIntervalMapper = new BrushCFIntervalMapper();
        }

        /// <summary>
        /// Gets or sets the brush interval mapper.
        /// </summary>
        /// <value>The brush interval mapper.</value>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public BrushCFIntervalMapper BrushIntervalMapper
        {
            get { return brushIntervalMapper; }
            set { brushIntervalMapper = value; }
        }

        protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            string stringValue = value as string;
            double numberValue;
            if(stringValue != null)
            {
                numberValue = Double.Parse(stringValue);
            }
            else
            {
                numberValue = System.Convert.ToDouble(value);
            }
            VariantValue variant;
            // A VariantValue input keeps its Quality on the numeric copy.
            if (!(value is VariantValue))
            {
                variant = new VariantValue(numberValue);
            }
            else
            {
                variant = new VariantValue(
                numberValue, ((VariantValue)value).Quality);
            }
            variant = ApplyExpression(variant);
            BrushCF brushCF;
            // No matching interval, or a match that holds a null brush, gives null.
            if (BrushIntervalMapper.GetValue(variant.Double, out brushCF) == false)
            {
                return null;
            }
            if (brushCF == null)
            {
                return null;
            }
            if (targetType == typeof(Color))
            {
                return brushCF.StartColor;
            }
            // At run time each call returns a clone, or null when the brush is not ICloneable.
            // Only in design mode is the mapper's own instance handed out.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return brushCF;
            }

            var cloneable = brushCF as ICloneable;
            return cloneable != null ? cloneable.Clone() : null;
        }

        object IValueConverterCF.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        IValueConverterCF IExpressionConverter.Converter
        {
            get { return this; }
        }

        string IExpressionName.ExpressionName
        {
            get { return ExpressionName; }
            set { ExpressionName = value; }
        }
    }
    
}
