/*
 * Pairs one logged value with the time it was recorded; both are fixed at construction and only
 * exposed read-only through the ILogData properties.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    public class LogData : ILogData
    {
        private readonly DateTime logTime;
        private readonly object logValue;

        /// <summary>
        /// Arguments are stored as given, so a null logValue stays null.
        /// </summary>
        public LogData(object logValue, DateTime logTime)
        {
            this.logValue = logValue;
            this.logTime = logTime;
        }

    
        public DateTime LogTime { get => this.logTime; }
        public object LogValue { get => this.logValue; }
    }    
}
