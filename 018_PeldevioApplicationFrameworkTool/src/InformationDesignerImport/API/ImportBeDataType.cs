namespace Peldevio.ApplicationFramework.InformationDesignerImport.API
{
    /// <summary>
    /// Data type of an imported data item.
    /// </summary>
    public enum ImportBeDataType
    {
        IMPORT_BE_DATATYPE_BIT,
        IMPORT_BE_DATATYPE_INT16,
        IMPORT_BE_DATATYPE_UINT16,
        IMPORT_BE_DATATYPE_INT32,
        IMPORT_BE_DATATYPE_UINT32,
        IMPORT_BE_DATATYPE_FLOAT,
        IMPORT_BE_DATATYPE_STRING,

        // The names the import's conversion helper uses for the same bit and string types.
        BE_DATATYPE_BOOL = IMPORT_BE_DATATYPE_BIT,
        BE_DATATYPE_STRING = IMPORT_BE_DATATYPE_STRING
    }
}
