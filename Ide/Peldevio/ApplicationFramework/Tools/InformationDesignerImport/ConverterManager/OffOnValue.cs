/*
 * Holds three integer settings named Off, On and Default, each starting at zero until assigned.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public class OffOnValue
    {
        public int Off { get; set; }

        public int On { get; set; }
        
        public int Default { get; set; }
    }
}
