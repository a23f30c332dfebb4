/*
 * Prints log4net logging events to a log window and clears it.
 */
using log4net.Core;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ILogWindowService
    {
        void PrintLogMessage(LoggingEvent loggingEvent);
        void Clear();
    }
}
