/*
 * Writes rows of strings to a CSV file and reads a CSV file back into rows, both through CsvHelper
 * with invariant culture and a delimiter chosen by the caller. Export writes each inner list as
 * one record. Import returns the header row first, then each data row as its raw fields.
 */
using CsvHelper;
using CsvHelper.Configuration;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Peldevio.ApplicationFramework.Common.Csv
{
    public class CsvHelperIde : ICsvHelperIde
    {
        void ICsvHelperIde.ExportDataToCsv(List<List<string>> dataToExport, Encoding encoding, string sFilePath, string delimiter, bool keepInitialContent)
        {
            var configuration = new CsvConfiguration(CultureInfo.InvariantCulture) { Encoding = encoding, Delimiter = delimiter };

            // keepInitialContent is the append flag: true adds rows after the file's existing
            // content, false overwrites the file.
            using (var writer = new StreamWriter(sFilePath, keepInitialContent, encoding))
            using (var context = new CsvWriter(writer, configuration))
            {
                foreach (List<string> row in dataToExport)
                {
                    foreach (string dataToWrite in row)
                    {
                        context.WriteField(dataToWrite);
                    }

                    context.NextRecord();
                }
            }
        }

        List<IList<string>> ICsvHelperIde.ImportDataFromCsv(string sFilePath, string delimiter)
        {
            var configuration = new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = delimiter };
            List<IList<string>> records = new();
            using (var textReader = new StreamReader(sFilePath))
            {
                using (CsvReader csvReader = new CsvReader(textReader, configuration))
                {
                    try
                    {
                        // Reading the header first makes it the first entry of the result, so the
                        // loop below starts at the first data row.
                        csvReader.Read();
                        csvReader.ReadHeader();

                        var header = csvReader.HeaderRecord;

                        records.Add(header.ToList());

                        while (csvReader.Read())
                        {
                            var record = csvReader.Parser.Record;

                            records.Add(record.ToList());
                        }
                    }
                    catch (BadDataException)
                    {
                        // Malformed data discards any rows already read and returns an empty list,
                        // not a partial result.
                        return new List<IList<string>>();
                    }
                }
            }
            return records;
        }
    }
}
