/*
 * Converts between collections and one space-separated string. In ConvertTo, any ICollection
 * becomes the ToString of each item joined by spaces, whatever target type was asked for. In
 * ConvertFrom, the value's text is split on single spaces into a List<string>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.TypeConverters;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections;
using System.Linq.Expressions;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class StringListConverter : CollectionConverter
    {
        private const string Blank = " ";
        private const char Trim = ' ';

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is ICollection collection)
            {
                // The loop adds a blank after every item, so TrimEnd below removes the last one.
                // For ["a", "b"], the text "a b " becomes "a b".
                string names = string.Empty;
                foreach (var item in collection)
                {
                    names += item.ToString();
                    names += Blank;
                }

                // TrimEnd removes every trailing space, including spaces at the end of the last
                // item. ["a", ""] gives "a".
                names = names.TrimEnd(Trim);

                return names;
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Any value is accepted through its ToString, not only strings.
            string spaceSeparatedValues = value.ToString();

            // Splitting on a single space keeps empty entries. "a  b" gives ["a", "", "b"], and an
            // empty string gives one empty entry.
            IEnumerable<string> values = spaceSeparatedValues.Split(Trim).Cast<string>();
            return values.Select(x => x).ToList<string>();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }
    }
}
