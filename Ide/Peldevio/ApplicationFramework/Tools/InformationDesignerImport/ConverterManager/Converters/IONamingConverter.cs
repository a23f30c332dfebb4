/*
 * Turns an IO naming element into updates of imported tags. It builds a data item from IOAddress4,
 * adding a suffix that depends on the current controller number. It looks for an existing item
 * that matches on original name, data type text, offset, gain and address, and falls back to a
 * lookup by global name. A found item, and any copied tags pointing at the same name, get the data
 * type, description and index register. Only when nothing was found and no string-type entry
 * matched is the new item added to the repository and passed to HandleCreatedDataItem.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using Peldevio.ApplicationFramework.InformationDesignerImport.API;

    [ElementConverter("IONaming")]
    public class IONamingConverter : ConverterBase
    {
        #region Overrides of ConverterBase

        protected override void SetAdditionalProperties(UIElement control)
        {
            var ioAddress = GetValue("IOAddress4");

            // Only controller numbers 4 and 60 add a suffix; any other number leaves the address
            // as read.
            if (this.ConverterManager.ConverterRepository.CurrentControllerNumber == 4)
            {
                ioAddress += "_E4";
            }
            else
            {
                if (this.ConverterManager.ConverterRepository.CurrentControllerNumber == 60)
                {
                    ioAddress += "_E60";
                }
            }

            var tagNameTemp = GetValue("Tagname");
            var tagName = ConversionHelper.CreateValidTagName(tagNameTemp);

            var dataItem = ConverterApiService.CreateDataItemFromIoAddress(ioAddress);
            // The raw tag name is kept here because the match below compares OriginalName, not the
            // validated name.
            dataItem.OriginalName = tagNameTemp;

            var description = GetValue("Description");
            var descriptionString = ConversionHelper.ConvertToUnicode(description);
            var indexRegisterNumber = GetValueAsInt("indexRegister");
            dataItem.IndexRegister = indexRegisterNumber;
            var tagNameToComponent = ConversionHelper.GetGlobalDataItemName(dataItem, tagName);
            var dataType = GetValueAsInt("DataType");
            dataItem.OldDataType = dataType;

            // All five fields must agree. Data types are compared through their string form, so
            // two codes that convert to the same string still match.
            var importDataItem = this.ConverterManager.ControllerConverterManager.DataItems.FirstOrDefault(x => x.OriginalName.Equals(dataItem.OriginalName) && ConversionHelper.ConvertDataTypeToString((Interop.DataSource.BEDATATYPE)x.DataType).Equals(ConversionHelper.ConvertDataTypeToString((Interop.DataSource.BEDATATYPE)dataItem.DataType)) && x.Offset == dataItem.Offset && x.Gain == dataItem.Gain && x.Address.Equals(dataItem.Address));

            if (importDataItem == null)
            {
                // The fallback ignores address, scaling and type and matches by the global name
                // alone.
                importDataItem = ConversionHelper.GetTagByName(tagNameToComponent);
            }

            if (importDataItem != null)
            {
                importDataItem.OldDataType = dataType;
                importDataItem.Description = descriptionString;

                // Each entry pairs a copied item with the name it was copied from. Only copies of
                // this tag receive the same data type and description.
                foreach (var item in this.ConverterManager.ConverterRepository.CopiedTagsThatNeedsToHaveDatatypeUpdated)
                {
                    if (item.Value != tagNameToComponent)
                    {
                        continue;
                    }

                    item.Key.OldDataType = dataType;
                    item.Key.Description = descriptionString;
                }

                if (importDataItem.IndexRegister != indexRegisterNumber)
                {
                    importDataItem.IndexRegister = indexRegisterNumber;
                }
            }

            // Runs whether or not an item was found, but its result matters only when none was.
            var alreadyProcessed = UpdateStringTypeTagDescriptions(tagNameToComponent, descriptionString);

            if (importDataItem != null)
            {
                return;
            }

            // A tag name that matched a string-type entry is not added again as a new item.
            if (!alreadyProcessed)
            {
                dataItem.Description = descriptionString;
                ConversionHelper.AddTagNameToRepository(tagName, dataItem, false);

                HandleCreatedDataItem(dataItem, tagName);
            }
        }

        /// <summary>
        /// Returns true as soon as any string-type entry matches, even when no data item with that
        /// entry's name exists. Items are found by case-insensitive name, and a description is
        /// written only when it differs.
        /// </summary>
        private bool UpdateStringTypeTagDescriptions(string tagNameToComponent, string descriptionString)
        {
            var hasAlreadyProcessed = false;

            // Matches the whole name and its numbered string copies ("Tag1_1"), so "Tag1" does not
            // match "Tag10".
            foreach (var item in ConverterManager.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType.Where(pair => ConverterRepository.IsNameOrNumberedCopy(pair.Key, tagNameToComponent)))
            {
                hasAlreadyProcessed = true;

                var dataItemNumber = -1;

                Func<IImportDataItemLight, bool> function = x => string.Compare(x.Name, item.Key, true) == 0;
                dataItemNumber = ConverterManager.ControllerConverterManager.DataItems.FindIndex(function.Invoke);

                if (dataItemNumber != -1)
                {
                    if (ConverterManager.ControllerConverterManager.DataItems[dataItemNumber].Description != descriptionString)
                    {
                        ConverterManager.ControllerConverterManager.DataItems[dataItemNumber].Description = descriptionString;
                    }
                }
            }

            return hasAlreadyProcessed;
        }

        /// <summary>
        /// Empty here. It is called only for items newly added to the repository, so subclasses can
        /// act on them.
        /// </summary>
        protected virtual void HandleCreatedDataItem(IImportDataItemLight dataItem, string tagName)
        {
        }

        #endregion
    }
}
