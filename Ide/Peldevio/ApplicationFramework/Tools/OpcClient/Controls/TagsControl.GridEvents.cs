/*
 * Supplies computed cell values and display text for a banded grid of global data items, and
 * rebuilds the data items of pasted rows from the controllers that OpcClientService knows.
 * OnCustomDataSource sends each unbound column to a helper. The helpers produce access-right
 * symbol lists, friendly type names with size and array suffixes, the item's runtime type name,
 * the first filter interval, or an exposure flag that an edit also writes back. Pasting empties
 * each sub-item's item list and name map, then re-creates one data item for every name pair whose
 * controller and item ID still resolve. The other handlers turn enum, poll group and trigger
 * values into display names, block the sidebar for the data type columns, open a property sheet
 * and fill two combo boxes from enums.
 */
using DevExpress.XtraEditors.Controls;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Grid;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Core.Api.DataSource;
using Core.Api.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;


namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TagsControl : MultiControllersDesignerPageControl
    {
        #region Data Source Handler
        /// <summary>
        /// Handles both reads and writes of unbound cells. The row object is fetched through a row
        /// handle derived from the list source index.
        /// </summary>
        private void OnCustomDataSource(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
        {
            if (e.IsSetData)
            {
                // Only npb is writable here, so edits to any other unbound column are dropped.
                if (e.Column != npb)
                    return;

                IGlobalDataItem editedItem = gridControl1.GetObject(bandedGridView.GetRowHandle(e.ListSourceRowIndex)) as IGlobalDataItem;
                if (editedItem == null)
                    return;

                // The edited value is stored as the exposure extended property on the item, and
                // the read branch below returns it for the same column.
                ExposureExtenderProvider.SetExtendedPropertyValue(editedItem, ExposureExtenderProvider.IsExposedPropertyName, e.Value);
                return;
            }
            IGlobalDataItem dataItem = gridControl1.GetObject(bandedGridView.GetRowHandle(e.ListSourceRowIndex)) as IGlobalDataItem;

            if (dataItem == null)
                return;

            // Each column is matched in turn and returns once its value is set. Columns not listed
            // keep whatever value the grid passed in.
            if (e.Column == npn)
            {
                e.Value = GetSymbolname(dataItem);
                return;
            }

            if (e.Column == variableDataTypeColumn)
            {
                e.Value = GetTypeFriendlyName(dataItem);
                return;
            }

            if (e.Column == npx)
            {
                e.Value = dataItem.GetType().Name;
                return;
            }

            if (e.Column == nqf)
            {
                e.Value = GetFilter(dataItem);
                return;
            }

            if (e.Column == npb)
            {
                e.Value = ExposureExtenderProvider.GetExtendedPropertyValue(dataItem, ExposureExtenderProvider.IsExposedPropertyName);
                return;
            }
            
        }

        /// <summary>
        /// Example: friendly name T for an ANSISTR item with Size 32 and ArraySize 4 gives
        /// "T[32]&lt;4&gt;". A non-string item with ArraySize 1 gets no suffix.
        /// </summary>
        private string GetTypeFriendlyName(IGlobalDataItem globalDataItem)
        {
            string returnString = globalDataItem.DataTypeFriendlyName;

            if (globalDataItem.DataType == BEDATATYPE.ANSISTR)
            {
                returnString += string.Format("[{0}]", globalDataItem.Size);
            }

            if (globalDataItem.ArraySize > 1)
            {
                returnString += string.Format("<{0}>", globalDataItem.ArraySize);
            }

            return returnString;
        }

        /// <summary>
        /// Items not set up for data exchange show an empty cell.
        /// </summary>
        private string GetSymbolname(IGlobalDataItem globalDataItem)
        {
            if (!(globalDataItem.IsSetupForDataExchange))
            {
                return string.Empty;
            }

            StringBuilder returnString = new StringBuilder();

            // GetAccessRights skips the right it is given. With AccessRights {A: Read, B: Write},
            // the Write pass appends "A" and the Read pass appends "B", giving "A / B".
            GetAccessRights(returnString, AccessRights.Write, globalDataItem);
            returnString.Append(" / ");
            GetAccessRights(returnString, AccessRights.Read, globalDataItem);

            return returnString.ToString();
        }

        private string GetFilter(IGlobalDataItem globalDataItem)
        {
            // The property is looked up by name through TypeDescriptor. A missing property, a
            // value that is not a List<StringInterval>, or an empty list each yield an empty
            // string, and otherwise only the first interval is shown.
            PropertyDescriptor nameProperty = TypeDescriptor.GetProperties(globalDataItem)[ProjectItemsFilter.FILTER_IN_PROPERTY_SHEET];
            if (nameProperty == null)
                return string.Empty;

            List<StringInterval> stringIntervalList = nameProperty.GetValue(globalDataItem) as List<StringInterval>;
            if (stringIntervalList == null)
                return string.Empty;

            if (stringIntervalList.Count == 0)
                return string.Empty;

            return stringIntervalList[0].Value;
        }

        private void GetAccessRights(StringBuilder stringBuilder, AccessRights accessRight, IGlobalDataItem globalDataItem)
        {
            // symbolPosition counts the names appended by this call, so the separator goes only
            // between them. Entries whose right is zero are skipped.
            int symbolPosition = 0;
            string sscAddress = string.Empty;
            foreach (var pair in globalDataItem.AccessRights)
            {
                if (pair.Value != 0 && pair.Value != accessRight)
                {
                    if (symbolPosition > 0)
                        stringBuilder.Append(", ");        // there are already one access rights inside, add comma between them
                    symbolPosition++;
                    sscAddress = GetSymbolname(pair.Key);
                    stringBuilder.Append(sscAddress);
                }
            }
        }

        private string GetSymbolname(string eccName)
        {
            // When no controller matches or its ID is empty, the given name is returned unchanged.
            IDataSourceContainer DSContainer = OpcClientService.Controllers.Where(container => container.ID == eccName).FirstOrDefault();
            
            if (DSContainer != null && !(string.IsNullOrEmpty(DSContainer.ID)))
            {
                return DSContainer.ID;
            }
            return eccName;
        }
        #endregion

        #region DataPastedEventHandler

        private void OnDataPasted(object sender, DataPastedEventArgs e)
        {
            // The foreach casts each pasted element to GlobalDataItem, so an element of any other
            // type throws InvalidCastException.
            foreach (GlobalDataItem globalDataItem in e.Data)
            {
                AddSearchStream(globalDataItem);
            }
        }

        private void AddSearchStream(GlobalDataItem globalDataItem)
        {
            // The name pairs are copied here before DataItemNames is cleared, so they survive the
            // clear and drive the rebuild below.
            Dictionary<string, string> temporaryStringDictionary = new Dictionary<string, string>();
            foreach (IGlobalDataSubItem globalDataSubItem in globalDataItem.GlobalDataSubItems)
            {
                globalDataSubItem.DataItems.Clear();     // In paste procedure we always start from an empty table
                foreach (KeyValuePair<string, string> stringPair in globalDataSubItem.DataItemNames)
                {
                    temporaryStringDictionary.Add(stringPair.Key, stringPair.Value);
                }
                globalDataSubItem.DataItemNames.Clear();
                // Each pair maps an item ID (key) to a controller ID (value). A pair whose
                // controller or item is no longer found is dropped silently, leaving the sub-item
                // with fewer items than names.
                foreach (KeyValuePair<string, string> UniqueDataItemName in temporaryStringDictionary)
                {
                    IControllerBase controller = OpcClientService.Controllers.Where(container => container.ID == UniqueDataItemName.Value).FirstOrDefault() as IControllerBase;
                    IDataItem dataItem;
                    if (controller != null)
                    {
                        dataItem = controller.DataItemBases.OfType<IDataItem>().Where(ddi => ddi.ItemID == UniqueDataItemName.Key).FirstOrDefault() as IDataItem;
                        if (dataItem != null)
                        {
                            // The new item copies ID, audit-trail flag, offset, gain, data type
                            // and size from the source item, with an empty string as the first
                            // argument.
                            var newItem = OpcClientService.AddNewDataItem(String.Empty, dataItem.ItemID, controller, dataItem.LogToAuditTrail, dataItem.Offset,
                                dataItem.Gain, dataItem.DataType, dataItem.Size);
                            globalDataSubItem.AddDataItem(newItem as IDataItem);
                        }
                    }
                }
                // The same dictionary is reused for every sub-item, so without this clear, Add
                // would throw ArgumentException when a key repeats across sub-items.
                temporaryStringDictionary.Clear();        // get ready for next cycle
            }
        }
        #endregion
        #region Grid Events
        /// <summary>
        /// Cancels only for SystemDataItem rows whose focused column is one of the two data type
        /// columns. Any other row or column leaves e.Cancel unchanged.
        /// </summary>
        private void SelectedGridRowBeforeSidebarCheck(object sender, CancelEventArgs e)
        {
            SystemDataItem rowDataItem = bandedGridView.CurrentRow as SystemDataItem;

            if (rowDataItem == null)
            {
                return;
            }

            if (bandedGridView.FocusedColumn == variableDataTypeColumn || bandedGridView.FocusedColumn == dataTypeColumn)
            {
                e.Cancel = true;
            }
        }

        private string ConvertBEDATATYPENameToFriendlyName(object dataType)
        {
            // The nullable cast yields null for a null value or any non-BEDATATYPE value, and that
            // case returns an empty string.
            BEDATATYPE? bedatatypeValue = dataType as BEDATATYPE?;

            if (bedatatypeValue == null)
            {
                return string.Empty;
            }
            return BEDATATYPETypeConverterHelper.GetFriendlyName(bedatatypeValue.Value);
        }

        private void OnConvertEditValue(object sender, ConvertEditValueEventArgs e)
        {
            string friendlyName = ConvertBEDATATYPENameToFriendlyName(e.Value);

            // An empty name means the value was not a BEDATATYPE, so e.Value is left as it was.
            if (string.IsNullOrEmpty(friendlyName))
            {
                return;
            }

            e.Value = friendlyName;
        }

        private void OnCustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            string friendlyName = ConvertBEDATATYPENameToFriendlyName(e.Value);

            // Non-BEDATATYPE values keep the grid's default display text.
            if (string.IsNullOrEmpty(friendlyName))
            {
                return;
            }

            e.DisplayText = friendlyName;
        }

        private void OnUserPollGroupCustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // Null or non-poll-group values keep the default text, and the same pattern applies to
            // data triggers below.
            IPollGroup userPollGroup = e.Value as IPollGroup;

            if (userPollGroup == null)
            {
                return;
            }

            e.DisplayText = userPollGroup.Name;
        }

        private void OnDataTriggerCustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            IDataTrigger dataTrigger = e.Value as IDataTrigger;

            if (dataTrigger == null)
            {
                return;
            }

            e.DisplayText = dataTrigger.Name;
        }

        private void OnButtonPressed(object sender, ButtonPressedEventArgs e)
        {
            // Returns silently when no property sheet service is available or the selection is not
            // a global data item.
            IPropertySheetService propertySheetService = ServiceContainerCF.GetServiceSafe<IPropertySheetService>();

            if (propertySheetService == null)
            {
                return;
            }

            IGlobalDataItem opcctagSettings = gridControl1.GetSelectedObject() as IGlobalDataItem;

            if (opcctagSettings == null)
            {
                return;
            }

            propertySheetService.Show(opcctagSettings, "GlobalDataItemRelatedEvents", null);
        }
        #endregion

        #region Preparing the Lists in the projectitems
        private void PrepareAccessRights()
        {
            repositoryItemDirectionImageComboBox.Items.AddEnum(typeof(AccessRights));

            // Every AccessRights value is added, then the None entry is removed. First throws
            // InvalidOperationException if no item has the value None.
            repositoryItemDirectionImageComboBox.Items.Remove(repositoryItemDirectionImageComboBox.Items.ToList().First(item => ((AccessRights)item.Value) == AccessRights.None));
        }

        private void PrepareDataTypes()
        {
            // Unlike PrepareAccessRights, no enum value is removed here.
            m_imageComboBox1.Items.AddEnum(typeof(BEDATATYPE));
        }
        #endregion

    }    
}
