/*
 * Converts a number string from the invariant culture's decimal separator "." to the current
 * culture's separator by plain text replacement, without parsing the number. A null value throws
 * from Replace.
 */
using System;
using System.Globalization;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// NumberStringConverter
    /// </summary>
    public class NumberStringConverter
    {
        /// <summary>
        /// ConvertToLocalDecimalString(string value)
        /// </summary>
        public static string ConvertToLocalDecimalString(string value)
        {
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator==CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator)
            {
                // Here both separators are the same, so the string comes back unchanged.
                return value.Replace(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            }
            else//CurrentCulture !=CultureInfo.InvariantCulture
            {
                // Every "." is replaced, so "1.5" becomes "1,5" under a culture that uses a comma.
                // All other characters stay as they are.
                return value.Replace(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            }            
        }
    }
}
