/*
 * Writes a conversion logger's entries to a CSV file. It builds a header row, then one row per log
 * entry holding the level, screen and four message parts, and passes all rows to a CSV exporter
 * with UTF-8 encoding and a comma separator. The parameterless constructor uses the default
 * exporter, and the other constructor takes one from the caller.
 */
using System.Collections.Generic;
using System.Text;
using Peldevio.ApplicationFramework.Common.Csv;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger
{
    public class ConversionLogCsvHelper
    {
        readonly Encoding _encoding = Encoding.UTF8;
        private readonly ICsvHelperIde _csvHelper;

        public ConversionLogCsvHelper() : this(new CsvHelperIde()){}

        public ConversionLogCsvHelper(ICsvHelperIde csvHelper)
        {
            _csvHelper = csvHelper;
        }

        public void GenerateCsvLogFile(string logFilePath, IConversionLogger conversionLogger)
        {
            // The header row goes first. Each entry row added below must keep the same six-column
            // order, or values will sit under the wrong headings.
            var csvContent = new List<List<string>>
            {
                new List<string>
                {
                    "Level",
                    "Screen",
                    "MessagePart1",
                    "MessagePart2",
                    "MessagePart3",
                    "MessagePart4"
                }
            };

            foreach (LogEntry log in conversionLogger.LogList)
            {
                // Level is written with ToString, so an enum level shows as its member name.
                csvContent.Add(new List<string>
                {
                    log.Level.ToString(),
                    log.Screen,
                    log.MessagePart1,
                    log.MessagePart2,
                    log.MessagePart3,
                    log.MessagePart4
                });
            }

            _csvHelper.ExportDataToCsv(csvContent, _encoding, logFilePath, ",", false);
        }
    }
}
