/*
 * Protobuf contracts for storing recipes. A recipe item holds its name and an array of data items.
 * Each data item keeps its value as an invariant-culture string together with a DataType tag. The
 * tag is chosen from the value's runtime type when a data item is copied from another
 * IRecipeDataItem. GetConvertedData later uses that tag to parse the string back into the same CLR
 * type. So through IRecipeDataItem the value is read as a typed object but cannot be written.
 */
using System;
using System.Globalization;
using Peldevio.ApplicationFramework.Interfaces;
using ProtoBuf;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    [ProtoContract]
    public class ProtobufRecipeItem
    {
        [ProtoMember(1)]
        public ProtobufRecipeDataItem[] RecipeDataItems { get; set; }

        [ProtoMember(2)]
        public string RecipeItemName { get; set; }
    }

    [ProtoContract]
    public class ProtobufRecipeDataItem : IRecipeDataItem
    {
        /// <summary>
        /// Invariant culture keeps the stored text independent of the machine's culture, so 1.5 is
        /// written and read as "1.5" rather than "1,5".
        /// </summary>
        private static readonly CultureInfo s_Culture = CultureInfo.InvariantCulture;

        public ProtobufRecipeDataItem()
        {
        }

        public ProtobufRecipeDataItem(IRecipeDataItem original)
        {
            this.RecipeTitleName = original.RecipeTitleName;
            this.RuntimeData = Convert.ToString(original.RuntimeData, s_Culture);
            // GetDataType checks the original boxed value, not the string, so only the nine listed
            // types are accepted. A null value, or for example a long or decimal, throws here.
            this.Type = this.GetDataType(original.RuntimeData);
        }

        [ProtoMember(1)]
        public string RecipeTitleName { get; set; }

        [ProtoMember(2)]
        public string RuntimeData { get; set; }

        [ProtoMember(3)]
        public DataType Type { get; set; }


        private DataType GetDataType(object value)
        {
            if (value is bool)
            {
                return DataType.Bool;
            }

            if (value is short)
            {
                return DataType.Int16;
            }

            if (value is int)
            {
                return DataType.Int32;
            }

            if (value is ushort)
            {
                return DataType.UInt16;
            }

            if (value is uint)
            {
                return DataType.UInt32;
            }

            if (value is float)
            {
                return DataType.Single;
            }

            if (value is double)
            {
                return DataType.Double;
            }

            if (value is string)
            {
                return DataType.String;
            }

            if (value is DateTime)
            {
                return DataType.DateTime;
            }

            throw new Exception("not Supported Data Type");
        }

        /// <summary>
        /// Parsing follows the Type tag. Text that does not fit the type makes the Convert call
        /// throw, for example "70000" for Int16. An unknown tag throws as well.
        /// </summary>
        public object GetConvertedData()
        {
            switch (this.Type)
            {
                case DataType.Bool:
                    return Convert.ToBoolean(this.RuntimeData, s_Culture);
                case DataType.Int16:
                    return Convert.ToInt16(this.RuntimeData, s_Culture);
                case DataType.Int32:
                    return Convert.ToInt32(this.RuntimeData, s_Culture);
                case DataType.UInt16:
                    return Convert.ToUInt16(this.RuntimeData, s_Culture);
                case DataType.UInt32:
                    return Convert.ToUInt32(this.RuntimeData, s_Culture);
                case DataType.Single:
                    return Convert.ToSingle(this.RuntimeData, s_Culture);
                case DataType.Double:
                    return Convert.ToDouble(this.RuntimeData, s_Culture);
                case DataType.String:
                    return this.RuntimeData;
                case DataType.DateTime:
                    return Convert.ToDateTime(this.RuntimeData, s_Culture);
                default:
                    throw new Exception("not Supported Data Type");
            }
        }

        #region IRecipeDataItem Members

        string IRecipeDataItem.RecipeTitleName
        {
            get => this.RecipeTitleName;
            set => this.RecipeTitleName = value;
        }

        object IRecipeDataItem.RuntimeData
        {
            get => this.GetConvertedData();
            // Writing through the interface is rejected. The value can only be set through the
            // public string RuntimeData property or the copy constructor.
            set => throw new NotSupportedException();
        }

        #endregion
    }
}
