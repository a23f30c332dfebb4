namespace Peldevio.ApplicationFramework.InformationDesignerImport.API
{
    /// <summary>
    /// A data item read from an imported project (DataItemLight and ImportGlobalDataItem implement it).
    /// </summary>
    public interface IImportDataItemLight
    {
        string Name { get; set; }
        string OriginalName { get; set; }
        string Address { get; set; }
        string OriginalAddress { get; set; }
        string Description { get; set; }
        string ReadExpression { get; set; }
        string WriteExpression { get; set; }
        int ControllerNumber { get; set; }
        int PollGroup { get; set; }
        int IndexRegister { get; set; }
        bool DataTypeNotDefined { get; set; }
        ImportBeDataType DataType { get; set; }
        int OldDataType { get; set; }
        double Gain { get; set; }
        double Offset { get; set; }
    }
}
