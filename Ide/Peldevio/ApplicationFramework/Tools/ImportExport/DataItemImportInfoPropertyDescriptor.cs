/*
 * Exposes numbered address and access-right columns of a DataItemImportInfo as string properties,
 * so that TypeDescriptor-driven import and export can read and write them by name. A descriptor
 * name is one of the two prefixes followed by a 1-based number. GetValue reads from the data items
 * and global data item handed to the constructor. SetValue writes into the component's Addresses,
 * DataItems and AccessRights lists at that position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class DataItemImportInfoPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Despite the names, both constants are matched as name prefixes, and the text after them
        /// must be a decimal number for GetIndex.
        /// </summary>
        private const string DataItemAddressPropertyNameSuffix = "Address_";
        private const string DataItemAccessRightPropertyNameSuffix = "AccessRight_";
        private readonly IGlobalDataItem _globalDataItem;
        private readonly IDictionary<int, IDataItem> _dataItems;

        public DataItemImportInfoPropertyDescriptor(string name)
            : base(name, null)
        {
        }

        public DataItemImportInfoPropertyDescriptor(string name, IGlobalDataItem globalDataItem, IDictionary<int, IDataItem> dataItems)
            : this(name)
        {
            _globalDataItem = globalDataItem;
            _dataItems = dataItems;
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return typeof(DataItemImportInfo); }
        }

        public override object GetValue(object component)
        {
            if (Name.StartsWith(DataItemAddressPropertyNameSuffix))
            {
                var dataItem = GetDataItem(DataItemAddressPropertyNameSuffix);
                if (dataItem == null)
                    return null;

                return dataItem.ItemID;
            }
            if (Name.StartsWith(DataItemAccessRightPropertyNameSuffix))
            {
                var dataItem = GetDataItem(DataItemAccessRightPropertyNameSuffix);
                if (dataItem == null)
                    return null;

                // The access right comes from the global data item for the selected data item, not
                // from the component passed in.
                return _globalDataItem.GetAccessRight(dataItem);
            }

            return null;
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get { return typeof(string); }
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            if (value == null)
                return;

            var item = component as DataItemImportInfo;
            if (Name.StartsWith(DataItemAddressPropertyNameSuffix))
            {
                var index = GetIndex(DataItemAddressPropertyNameSuffix);
                // Pads with empty strings so the index exists; for example "Address_3" on a
                // one-entry list adds two blanks, then writes at index 2.
                while (item.Addresses.Count < index + 1)
                {
                    item.Addresses.Add(string.Empty);
                }

                // Whenever a new address is written, the DataItems entry at the same position is
                // cleared first.
                item.DataItems[index] = null;
                item.Addresses[index] = value.ToString();
                return;
            }
            if (Name.StartsWith(DataItemAccessRightPropertyNameSuffix))
            {
                var index = GetIndex(DataItemAccessRightPropertyNameSuffix);
                while (item.AccessRights.Count < index + 1)
                {
                    // Padding entries are the enum member named Undefined.
                    item.AccessRights.Add((AccessRights) Enum.Parse(typeof(AccessRights), "Undefined"));
                }

                // An empty value stores None rather than Undefined; any other text goes through
                // Enum.Parse, which throws ArgumentException if the text names no member.
                if (string.IsNullOrEmpty(value.ToString()))
                {
                    item.AccessRights[index] = AccessRights.None;
                    return;
                }

                item.AccessRights[index] = (AccessRights) Enum.Parse(typeof(AccessRights), value.ToString());
                return;
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        private IDataItem GetDataItem(string prefix)
        {
            var index = 0;
            // With a single data item, every numbered name maps to key 0, so "Address_2" still
            // reads the only item; with several items, the number picks the key.
            if (_dataItems.Count > 1)
            {
                index = GetIndex(prefix);
            }

            return _dataItems[index];
        }

        private int GetIndex(string prefix)
        {
            // Turns the 1-based suffix into a 0-based index, so "AccessRight_1" gives 0; a
            // non-numeric suffix makes int.Parse throw.
            return int.Parse(Name.Substring(prefix.Length)) - 1;
        }
    }
}
