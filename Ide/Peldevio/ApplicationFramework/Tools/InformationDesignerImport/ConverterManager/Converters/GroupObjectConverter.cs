/*
 * Passes a child's result through as its own: ConvertedObject starts as null and takes each
 * child's result in turn, so when there are several children the last one wins.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverterAttribute("GrGroupObject")]
    public class GroupObjectConverter : ConverterBase
    {
        protected override void DoConvert()
        {
            ConvertedObject = null;
            base.DoConvert();
        }

        protected override void ChildConverted(ConverterBase childConverter)
        {
            ConvertedObject = childConverter.ConvertedObject;
            base.ChildConverted(childConverter);
        }
    }
}
