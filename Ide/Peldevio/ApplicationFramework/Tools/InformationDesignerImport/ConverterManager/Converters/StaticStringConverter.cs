/*
 * Reads the element's Text value and removes every Strings.Star occurrence from it. It then sets
 * up multi-language resources under the Text property of the parent converter's object, not on a
 * control of its own.
 */
using System;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Element converter for the "TxStaticString" element type.
    /// </summary>
    [ElementConverterAttribute(XmlElementType.StaticString)]
    public class StaticStringConverter: ConverterBase
    {
        /// <summary>
        /// Executes the convert procedure.
        /// </summary>
        protected override void DoConvert()
        {
            base.DoConvert();
            
            string text = this.GetValue(XmlPropertyNames.Text);
            text = text.Replace(Strings.Star, string.Empty);

            // Uses ParentConverter.ConvertedObject, so this converter needs a parent converter.
            this.SetupMultiLanguageResourcesFromTextNumber(text, DataExchangePropertyNames.Text, this.ParentConverter.ConvertedObject);

        }

    }


}
