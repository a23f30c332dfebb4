/*
 * Deletes cross-reference files whose XML holds an outdated default-font entry.
 * ConvertCrossReferenceFiles passes each file name to ContainsObsoleteDefaultFont, which loads and
 * searches that file, and deletes the file when a match is found.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    [XmlConverterVersion("2.15.153")]
    public class DefaultFontConverter : XmlConverter
    {
        /// <summary>
        /// Returns true whether or not any file was deleted. A file that is not well-formed XML
        /// makes XDocument.Load throw, and nothing here catches that exception.
        /// </summary>
        protected override bool ConvertCrossReferenceFiles(IEnumerable<string> criFileNames)
        {
            foreach (string criFileName in criFileNames)
            {
                if (ContainsObsoleteDefaultFont(criFileName))
                {
                    FileHelper.Delete(criFileName);
                }
            }

            return true;
        }

        private bool ContainsObsoleteDefaultFont(string criFileName)
        {
            // A name with no file behind it counts as no match, so it is skipped rather than
            // loaded.
            if (!FileHelper.Exists(criFileName))
            {
                return false;
            }

            XDocument document = XDocument.Load(criFileName);

            // Each candidate element is paired with its grandparent. It matches only when the
            // grandparent's attribute has the expected value, the element's font attribute exists
            // and equals the expected font ignoring case, and a second attribute of the element
            // has the expected value. Any stops at the first match.
            return document.Descendants("")
                .Select(xamlDefaultFont => new
                {
                    Font = xamlDefaultFont,
                    FrameworkContentElement = xamlDefaultFont.Parent.Parent
                })
                .Where(fontAndElement =>
                {
                    if (fontAndElement.FrameworkContentElement.Attribute("").Value != "")
                    {
                        return false;
                    }

                    XAttribute fontAttribute = fontAndElement.Font.Attribute("");
                    if (fontAttribute == null)
                    {
                        return false;
                    }

                    if (!fontAttribute.Value.Equals("", StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }

                    return fontAndElement.Font.Attribute("").Value == "";
                })
                .Select(fontAndElement => fontAndElement.Font)
                .Any();
        }
    }
}
