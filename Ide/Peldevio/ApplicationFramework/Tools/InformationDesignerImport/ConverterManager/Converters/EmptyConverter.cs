/*
 * Maps container and setup elements to a converter that adds no overrides, so they receive only
 * ConverterBase's default conversion.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;

[ElementConverter("AlarmContainer")]
[ElementConverter("AlarmGroupContainer")]
[ElementConverter("Setup")]
[ElementConverter("FuncContainer")]
[ElementConverter("TextStripContainer")]
[ElementConverter("LEDContainer")]
public class EmptyConverter : ConverterBase
{
}
