/*
 * Converts a "TxAnaNumeric" element into alarm dynamic text in which each dynamic item is
 * connected directly to the tag it is given.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverterAttribute("TxAnaNumeric")]
    public class AlarmDynamicAnalogTextConverter : AlarmDynamicTextConverterBase
    {
        protected override void DoConvert()
        {
            // The dynamic text is built before the base conversion runs, which is the reverse of
            // the order used by the text and digital converters.
            CreateDynamicText();

            base.DoConvert ();
        }

        protected override void CreateDynamicString(IAlarmItem alarmItem, string tag, int position)
        {
            { alarmItem.DynamicString.InsertDynamicItem(position).DataConnection = tag; }
        }
    }
}
