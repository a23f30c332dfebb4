/*
 * Supplies OPC UA telemetry whose logger factory forwards entries to log4net through
 * Log4NetLoggerProvider and keeps only Critical ones; every instance shares one static log4net
 * logger.
 */
using log4net;
using Microsoft.Extensions.Logging;
using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public sealed class FileLoggedTelemetry
        : TelemetryContextBase
    {
        public FileLoggedTelemetry()
            : base(LoggerFactory.Create(builder =>
            {
                builder.SetMinimumLevel(LogLevel.Critical);
                builder.AddProvider(new Log4NetLoggerProvider(log));
            }))
        {
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(FileLoggedTelemetry));
    }
}
