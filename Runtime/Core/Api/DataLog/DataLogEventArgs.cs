using System;

namespace Core.Api.DataLog
{
    public class DataLogEventArgs : EventArgs
    {
        public DataLogEventArgs(DataLogItem item)
        {
            Item = item;
        }

        public DataLogItem Item { get; }
    }
}
