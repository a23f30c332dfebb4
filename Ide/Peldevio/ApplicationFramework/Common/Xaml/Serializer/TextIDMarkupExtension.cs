/*
 * Turns a numeric text ID given in XAML into the markup text built by TextIdSerializationHelper,
 * so the value produced is that formatted string.
 */
using System;
using System.Windows.Markup;
using Peldevio.ApplicationFramework.Common.Serialization;

namespace Peldevio.ApplicationFramework.Common.Xaml.Serializer
{
    public class TextIDMarkupExtension : MarkupExtension
    {
        private readonly string textID;

        public TextIDMarkupExtension(string textId)
        {
            textID = textId;
        }

        // Returns the object that results from this markup extension.
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            uint textIDNumber;
            try
            {
                // Text that is not a number, such as "abc", throws FormatException and yields an
                // empty string; "42" becomes 42 and is formatted.
                textIDNumber = Convert.ToUInt32(textID);
            }
            catch (FormatException)
            {
                return String.Empty;
            }
            return TextIdSerializationHelper.GetTextIdFormattedString(textIDNumber);
        }

    }
}
