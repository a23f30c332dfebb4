using System.Windows;

namespace Peldevio.ApplicationFramework.Common.Converters
{
    public class LabelValueToTextConverter : ValueToTextConverter
    {
        /// <summary>
        /// A null value falls back to the text passed in, so the label keeps its text.
        /// </summary>
        protected override object ValueToString(object value, string text)
        {
            // If the value is null, then return the original text;
            // otherwise return the string from value.ToString().
            return value == null ? text : value.ToString();
        }
    }
}
