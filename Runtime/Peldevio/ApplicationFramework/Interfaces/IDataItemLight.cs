/*
 * Describes a lightweight data item: its name, address, description, the number of its controller,
 * and its data type as a BEDATATYPE value.
 */
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A light weight data item. 
    /// </summary>
    public interface IDataItemLight
    {
        string Name
        {
            get;
            set;
        }



        string Address
        {
            get;
            set;
        }

        int ControllerNumber
        {
            get;
            set;
        }

        Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE DataType
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }
        /// <summary>
        /// Kept as a separate flag rather than as a value of DataType.
        /// </summary>
        bool DataTypeNotDefined
        {
            get;
            set;
        }
        /// <summary>
        /// Poll group and index register are plain integers; this interface sets no range for them.
        /// </summary>
        int PollGroup
        {
            get;
            set;
        }

        int IndexRegister
        {
            get;
            set;
        }

        /// <summary>
        /// An integer kept next to the enum-typed DataType property.
        /// </summary>
        int OldDataType
        {
            get;
            set;
        }
    }
}
