/*
 * Event data naming one data logger; the name is set only in the constructor.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public class DataLoggerEventArgs : EventArgs
    {
        public DataLoggerEventArgs(string dataLoggerName)
        {
            DataLoggerName = dataLoggerName;
        }

        public string DataLoggerName { get; private set; }
    }
}
