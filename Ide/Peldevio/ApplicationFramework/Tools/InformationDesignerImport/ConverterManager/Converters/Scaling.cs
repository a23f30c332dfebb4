/*
 * Holds one scaling description made up of a static value, a tag name, optional off and on values,
 * and a digital flag.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    public class Scaling
    {
        public double StaticValue { get; set; }

        public string TagName { get; set; }

        public double? OffValue { get; set; }

        public double? OnValue { get; set; }

        public bool IsDigital { get; set; }

        /// <summary>
        /// True when either the off value or the on value is set; StaticValue and TagName are
        /// ignored.
        /// </summary>
        public bool HasValue
        {
            get
            {
                return OffValue.HasValue || OnValue.HasValue;
            }
        }
    }
}
