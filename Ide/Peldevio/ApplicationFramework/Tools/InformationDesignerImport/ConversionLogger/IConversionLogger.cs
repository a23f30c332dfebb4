/*
 * Records messages at three levels, counts each level separately and keeps the entries in a list;
 * LogEntryLevel names the same three levels.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger
{
    public interface IConversionLogger
    {
        void LogInformation(string message);
        void LogWarning(string message);
        void LogError(string message);

        int NumberOfInfos { get; }
        int NumberOfWarnings { get; }
        int NumberOfErrors { get; }

        IList<LogEntry> LogList { get; }
    }

    public enum LogEntryLevel { Information, Warning, Error }
}
