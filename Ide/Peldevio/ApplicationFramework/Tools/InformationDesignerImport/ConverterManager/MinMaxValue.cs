/*
 * Holds a mutable integer pair of minimum and maximum, which the constructor sets together without
 * comparing them.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public class MinMaxValue
    {
        public int Min { get; set; }

        public int Max { get; set; }

        public MinMaxValue(int min, int max)
        {
            Min = min;
            Max = max;
        }
    }
}
