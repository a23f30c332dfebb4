namespace Peldevio.ApplicationFramework.Interfaces.Reporting
{
    /// <summary>
    /// Fills an Excel template with the values its cells ask for.
    /// </summary>
    public interface IReportExcelProvider
    {
        void GenerateAndSave(string templateFilePath, string outputFilePath);

        object Generate(string templateFilePath);
    }
}
