namespace Peldevio.ApplicationFramework.InformationDesignerImport.API
{
    /// <summary>
    /// Data type of an imported data item.
    /// </summary>
    /// <remarks>
    /// Each value is the number of the same type in the data source's BEDATATYPE, so the import's
    /// converters hand a data item's type on to a tag with a cast.
    /// </remarks>
    public enum ImportBeDataType
    {
        IMPORT_BE_DATATYPE_BIT = 11,
        IMPORT_BE_DATATYPE_INT16 = 2,
        IMPORT_BE_DATATYPE_UINT16 = 18,
        IMPORT_BE_DATATYPE_INT32 = 3,
        IMPORT_BE_DATATYPE_UINT32 = 19,
        IMPORT_BE_DATATYPE_FLOAT = 4,
        IMPORT_BE_DATATYPE_STRING = 8,

        // The names the import's conversion helper uses for the same bit and string types.
        BE_DATATYPE_BOOL = IMPORT_BE_DATATYPE_BIT,
        BE_DATATYPE_STRING = IMPORT_BE_DATATYPE_STRING
    }
}
