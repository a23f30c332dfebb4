/*
 * Converts a "TxText" element into alarm dynamic text bound to a data item built from the
 * element's "TxAnaStatV" I/O address. CreateTag creates and names that data item and stores it in
 * a field. CreateDynamicString relies on that field: it registers the item, records it for
 * conversion to a string type with the "TxAnaDigDigits" count, and connects to it with an "N"
 * prefix. DoConvert clears the field first.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Symbol;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Tools.ProjectConfiguration;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverterAttribute ("TxText")]
    public class AlarmDynamicAsciTextConverter : AlarmDynamicTextConverterBase
    {
        private IImportDataItemLight dataItem;

        protected override void DoConvert ()
        {
            // Cleared on each conversion so that an element without an I/O address cannot pick up
            // a data item created for an earlier element.
            dataItem = null;
            { base.DoConvert (); CreateDynamicText (); }
        }

        protected override string CreateTag ()
        {
            String tagName;

            String ioAddress = GetValue ("TxAnaStatV");

            if (!String.IsNullOrEmpty (ioAddress))
            {
                dataItem = ConverterApiService.CreateDataItemFromIoAddress (ioAddress);

                tagName = ConversionHelper.CreateValidTagName (dataItem.Address);

                dataItem.Name = ConversionHelper.GetGlobalDataItemName (dataItem, tagName);
            }

            // The field is still null when the address was null or empty, and the resulting empty
            // tag makes CreateDynamicString skip the item.
            if (dataItem == null)
            {
                return string.Empty;
            }

            return dataItem.Name;
        }

        protected override void CreateDynamicString (IAlarmItem alarmItem, string tag, int position)
        {
            if (String.IsNullOrEmpty (tag))
            {
                return;
            }

            if (dataItem == null)
            {
                return;
            }

            short digits;

            // If parsing fails, digits stays 0 and that 0 is stored.
            short.TryParse (GetValue ("TxAnaDigDigits"), out digits);

            ConversionHelper.AddTagToRepository (dataItem);

            // Only the first digits value recorded for a name is kept, and later elements with the
            // same name do not overwrite it.
            if (!ConverterManager.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType.Keys.Contains (dataItem.Name))
            {
                ConverterManager.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType.Add (dataItem.Name, digits);
            }

            // The connection is the data item's name with "N" in front, so a name of Motor1 gives
            // NMotor1.
            alarmItem.DynamicString.InsertDynamicItem (position).DataConnection = "N" + dataItem.Name;
        }

    }
}
