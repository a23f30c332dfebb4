using System.Collections.Generic;
using System.Text;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract CsvHelperIde implements; the members its callers use.
    /// </summary>
    public interface ICsvHelperIde
    {
        void ExportDataToCsv(List<List<string>> dataToExport, Encoding encoding, string sFilePath, string delimiter, bool keepInitialContent);
        List<IList<string>> ImportDataFromCsv(string sFilePath, string delimiter);
    }
}
