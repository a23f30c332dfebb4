// Stand-in for LumenWorks.Framework.IO.Csv's parse error types (not served): the error a CsvReader reports for a malformed record.
using System;

namespace LumenWorks.Framework.IO.Csv
{
    public class ParseErrorEventArgs : EventArgs
    {
        public ParseErrorEventArgs(MalformedCsvException error)
        {
            Error = error;
        }

        public MalformedCsvException Error { get; }
    }

    public class MalformedCsvException : Exception
    {
        public MalformedCsvException(string message, long currentRecordIndex)
            : base(message)
        {
            CurrentRecordIndex = currentRecordIndex;
        }

        public long CurrentRecordIndex { get; }
    }

    public enum ValueTrimmingOptions
    {
        None,
        UnquotedOnly,
        QuotedOnly,
        All
    }
}
