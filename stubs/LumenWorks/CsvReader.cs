// Stand-in for LumenWorks.Framework.IO.Csv.CsvReader (not served): a forward-only CSV reader with a header row, reading through CsvHelper's parser.
using System;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace LumenWorks.Framework.IO.Csv
{
    public class CsvReader : IDisposable
    {
        private readonly CsvParser parser;
        private readonly bool hasHeaders;
        private string[] headers;
        private string[] record;
        private long currentRecordIndex = -1;

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimmingOptions)
        {
            this.hasHeaders = hasHeaders;
            var configuration = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = delimiter.ToString(),
                Quote = quote,
                Escape = escape,
                Comment = comment,
                AllowComments = true,
                TrimOptions = trimmingOptions == ValueTrimmingOptions.None ? TrimOptions.None : TrimOptions.Trim,
                BadDataFound = args => OnParseError(new MalformedCsvException(args.RawRecord, currentRecordIndex + 1)),
            };
            parser = new CsvParser(reader, configuration);
        }

        public event EventHandler<ParseErrorEventArgs> ParseError;

        public long CurrentRecordIndex => currentRecordIndex;

        public string[] GetFieldHeaders()
        {
            if (headers == null)
                headers = hasHeaders && parser.Read() ? parser.Record : new string[0];
            return headers;
        }

        public bool ReadNextRecord()
        {
            GetFieldHeaders();
            if (!parser.Read())
                return false;
            record = parser.Record;
            currentRecordIndex++;
            return true;
        }

        public string this[int field]
        {
            get
            {
                if (record == null || field < 0)
                    throw new InvalidOperationException("No record read.");
                if (field >= record.Length)
                {
                    OnParseError(new MalformedCsvException("Field " + field + " is missing.", currentRecordIndex));
                    return null;
                }
                return record[field];
            }
        }

        private void OnParseError(MalformedCsvException error)
        {
            var handler = ParseError;
            if (handler == null)
                throw error;
            handler(this, new ParseErrorEventArgs(error));
        }

        public void Dispose()
        {
            parser.Dispose();
        }
    }
}
