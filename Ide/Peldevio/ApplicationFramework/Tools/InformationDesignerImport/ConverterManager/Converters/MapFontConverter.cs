/*
 * Registers a named font mapping. It reads the name, the assigned font, the size and the bold,
 * italic and underline flags into a FontHolder, then stores it in the repository font library
 * under the name prefixed with "NDVA:". If the key already exists, the new entry is skipped, so
 * the first definition of a name is the one kept.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using Peldevio.ApplicationFramework.Resources.Texts;
    
    [ElementConverterAttribute("MapFont")]
    public class MapFontConverter : ConverterBase
    {
        protected override void DoConvert()
        {
            string name = GetValue("Name", true);
            string fontName = GetValue("AssignedFont", true);
            int size = GetValueAsInt("Size");
            // Only a size of exactly 0 is replaced with 10 and logged; negative sizes pass through
            // unchanged.
            if (size == 0)
            {
                size = 10;
                this.ConverterManager.ImportLogger.LogWarning(TextsIde.FontSizeCannotbe0AndWillBeSetTo10);
            }

            bool bold = GetValueAsBool("Bold");
            bool italic = GetValueAsBool("Italic");
            bool underline = GetValueAsBool("Underline");

            FontHolder fontHolder = new FontHolder(fontName, size, bold, italic, underline);

            name = string.Format("NDVA:{0}", name);
            if (!this.ConverterManager.ConverterRepository.FontLibrary.ContainsKey(name))
            {
                this.ConverterManager.ConverterRepository.FontLibrary.Add(name, fontHolder);
            }

            base.DoConvert();
        }
    }
}
