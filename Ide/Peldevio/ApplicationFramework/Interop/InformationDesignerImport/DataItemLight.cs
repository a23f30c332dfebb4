/*
 * Holds one import data item as plain fields behind virtual properties that implement
 * IImportDataItemLight. A new item starts with its data type marked undefined, gain 1 and offset
 * 0. A numeric type code written to OldDataType goes through ConvertDataType, which picks an
 * ImportBeDataType and also clears the undefined flag. Assigning DataType directly leaves that
 * flag unchanged. Every property is virtual, so a subclass can override any of them.
 */
namespace Peldevio.ApplicationFramework.Interop.InformationDesignerImport;

using Peldevio.ApplicationFramework.InformationDesignerImport.API;

/// <summary>
/// The import data item light base.
/// </summary>
internal class DataItemLight : IImportDataItemLight
{
    string m_Name;

    string m_OriginalName;

    string m_Address;

    string m_OriginalAddress;

    string m_Description;

    string m_ReadExpression;

    string m_WriteExpression;

    int m_ControllerNumber;

    int m_PollGroup;

    int m_IndexRegister;

    /// <summary>
    /// True from construction until ConvertDataType runs; a direct DataType assignment does not
    /// reset it, so code reading this flag must go through OldDataType or ConvertDataType.
    /// </summary>
    bool m_DataTypeNotDefined;

    ImportBeDataType m_DataType;

    double m_Gain;

    double m_Offset;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataItemLight"/> class.
    /// </summary>
    public DataItemLight()
    {
        // The flag is set through the virtual property, not the field, so a subclass override also
        // runs here; the numeric and string fields not set here keep 0 and null.
        DataTypeNotDefined = true;
        m_Gain = 1;
        m_Offset = 0;
    }

    /// <inheritdoc/>
    public virtual string Name
    {
        get { return m_Name; }

        set { m_Name = value; }
    }

    /// <inheritdoc/>
    public virtual string OriginalName
    {
        get { return m_OriginalName; }

        set { m_OriginalName = value; }
    }

    /// <inheritdoc/>
    public virtual string Address
    {
        get { return m_Address; }

        set { m_Address = value; }
    }

    /// <inheritdoc/>
    public virtual string OriginalAddress
    {
        get { return m_OriginalAddress; }

        set { m_OriginalAddress = value; }
    }

    /// <inheritdoc/>
    public virtual string Description
    {
        get { return m_Description; }

        set { m_Description = value; }
    }

    /// <inheritdoc/>
    public virtual string ReadExpression
    {
        get { return m_ReadExpression; }

        set { m_ReadExpression = value; }
    }

    /// <inheritdoc/>
    public virtual string WriteExpression
    {
        get { return m_WriteExpression; }

        set { m_WriteExpression = value; }
    }

    /// <inheritdoc/>
    public virtual int ControllerNumber
    {
        get { return m_ControllerNumber; }

        set { m_ControllerNumber = value; }
    }

    /// <inheritdoc/>
    public virtual int PollGroup
    {
        get { return m_PollGroup; }

        set { m_PollGroup = value; }
    }

    /// <inheritdoc/>
    public virtual int IndexRegister
    {
        get { return m_IndexRegister; }

        set { m_IndexRegister = value; }
    }

    /// <inheritdoc/>
    public virtual bool DataTypeNotDefined
    {
        get { return m_DataTypeNotDefined; }

        set { m_DataTypeNotDefined = value; }
    }

    /// <inheritdoc/>
    public virtual ImportBeDataType DataType
    {
        get { return m_DataType; }

        set { m_DataType = value; }
    }

    /// <inheritdoc/>
    public virtual int OldDataType
    {
        // The getter returns 0 whatever was written, so this works only as a write path: the
        // setter stores the converted type in DataType.
        get { return 0; }

        set { DataType = ConvertDataType(value); }
    }

    /// <summary>
    /// The convert data type.
    /// </summary>
    /// <param name="dataTypeNumber">
    /// The data type number.
    /// </param>
    /// <returns>
    /// The <see cref="ImportBeDataType"/>.
    /// </returns>
    public ImportBeDataType ConvertDataType(int dataTypeNumber)
    {
        // Cleared before the switch, so every code marks the type as defined, including unknown
        // codes that fall to the default.
        DataTypeNotDefined = false;

        // Several codes share one result: 8, 1024, 4096 and 524288 all give UINT16, 16 alone gives
        // INT32, and an unlisted code such as 5 reaches the default and gives INT16.
        switch (dataTypeNumber)
        {
            case 1:
            case 262144:
                return ImportBeDataType.IMPORT_BE_DATATYPE_BIT;
            case 8:
            case 1024:
            case 4096:
            case 524288:
                return ImportBeDataType.IMPORT_BE_DATATYPE_UINT16;
            case 16:
                return ImportBeDataType.IMPORT_BE_DATATYPE_INT32;
            case 64:
            case 2048:
            case 8192:
            case 1048576:
                return ImportBeDataType.IMPORT_BE_DATATYPE_UINT32;
            case 128:
            case 256:
            case 16384:
                return ImportBeDataType.IMPORT_BE_DATATYPE_FLOAT;
            case 131072:
                return ImportBeDataType.IMPORT_BE_DATATYPE_STRING;
            default:
                return ImportBeDataType.IMPORT_BE_DATATYPE_INT16;
        }
    }

    /// <inheritdoc/>
    public virtual double Gain
    {
        get { return m_Gain; }

        set { m_Gain = value; }
    }

    /// <inheritdoc/>
    public virtual double Offset
    {
        get { return m_Offset; }

        set { m_Offset = value; }
    }
}
