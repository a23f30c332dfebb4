using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Light record for one controller data item read during import. DataTypeNotDefined stays true
    /// until a numeric type code has been converted.
    /// </summary>
    public class DataItemLight
    {
        #region Private Fields

        private string m_Name;
        private string m_Address;
        private int m_ControllerNumber;
        private BEDATATYPE m_DataType;
        private string m_Description;
        private bool m_IsDataTypeUndefined;

        #endregion " Private Fields "

        #region Public Constructor

        /// <summary>
        /// The chained constructor runs first and sets DataTypeNotDefined to true. ConvertDataType
        /// then clears it, so this overload always ends with the type defined.
        /// </summary>
        public DataItemLight(string name, string address, int controllerNumber, int dataTypeNumber, string description)
            : this(name, address, controllerNumber, description)
        {
            this.DataType = this.ConvertDataType(dataTypeNumber);
        }
        public DataItemLight(string name, string address, int controllerNumber, string description)
        {
            this.Name = name;
            this.Address = address;
            // Without a type code the item keeps the default BEDATATYPE value, so callers must
            // check this flag before trusting DataType.
            this.DataTypeNotDefined = true;
            this.Description = description;
            this.ControllerNumber = controllerNumber;
        }

        #endregion // Public Constructor

        #region "Public Properties"

        /// <summary>
        /// Gets/Sets the item name
        /// </summary>
        public string Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                this.m_Name = value;
            }
        }

        /// <summary>
        /// Gets/Sets the address
        /// </summary>
        public string Address
        {
            get
            {
                return this.m_Address;
            }
            set
            {
                this.m_Address = value;
            }
        }

        /// <summary>
        /// Gets/Sets the controller number
        /// </summary>
        public int ControllerNumber
        {
            get
            {
                return this.m_ControllerNumber;
            }
            set
            {
                this.m_ControllerNumber = value;
            }
        }

        /// <summary>
        /// Gets/Sets the data type
        /// </summary>
        public BEDATATYPE DataType
        {
            get
            {
                return this.m_DataType;
            }
            set
            {
                this.m_DataType = value;
            }
        }

        /// <summary>
        /// Gets/Sets the item description
        /// </summary>
        public string Description
        {
            get
            {
                return this.m_Description;
            }
            set
            {
                this.m_Description = value;
            }
        }

        /// <summary>
        /// Get/Sets whether the Data Type property of the item is defined
        /// </summary>
        public bool DataTypeNotDefined
        {
            get
            {
                return this.m_IsDataTypeUndefined;
            }
            set
            {
                this.m_IsDataTypeUndefined = value;
            }
        }

        /// <summary>
        /// Sets the Data Type based on the number from the Runtime Database provided
        /// </summary>
        public int OldDataType
        {
            get
            {
                return 0;
            }
            set
            {
                // Setting a code also clears DataTypeNotDefined, through ConvertDataType.
                this.DataType = this.ConvertDataType(value);
            }
        }

        #endregion // "Public Properties"

        #region Public Methods

        /// <summary>
        /// Maps an old numeric type code to BEDATATYPE and marks the type as defined, even for
        /// unknown codes. Codes not listed, including 0 and negatives, become DT_ASCII. For
        /// example, 60 gives DT_FLOAT and 7 gives DT_ASCII.
        /// </summary>
        public BEDATATYPE ConvertDataType(int dataTypeNumber)
        {
            this.DataTypeNotDefined = false;

            switch (dataTypeNumber)
            {
                case 1: // binary
                    return BEDATATYPE.DT_BOOL;

                case 4: // double-precision floating point (64 bit)
                    return BEDATATYPE.DT_DOUBLE;

                case 43: // array with 32-bit signed integer (for <BCD S5 type> and <BCD variable type>)
                    return BEDATATYPE.DT_LONGCOLLECTION;

                case 51: // array with 16 bit signed integer (for <BCD S5 type>)
                    return BEDATATYPE.DT_SHORTCOLLECTION;

                case 60: // single-precision floating point (32 bit)
                    return BEDATATYPE.DT_FLOAT;

                // Only 164 maps to DT_LONG here; no other code in this switch yields it.
                case 164: // 32 bit signed integer (new value for 64-bit version)
                    return BEDATATYPE.DT_LONG;

                case 98: // value 64 bit signed integer
                    return BEDATATYPE.DT_LONGLONG;

                default:
                    return BEDATATYPE.DT_ASCII;
            }
        }

        #endregion "Public Methods"
    }
}
