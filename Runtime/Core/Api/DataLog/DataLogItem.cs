using System;

namespace Core.Api.DataLog
{
    /// <summary>
    /// One logged value: the log and item it belongs to ("Log.Item"), the value and when it was taken (UTC).
    /// </summary>
    public class DataLogItem
    {
        public DataLogItem(string name, object value, DateTime timestamp)
        {
            Name = name;
            Value = value;
            Timestamp = timestamp;
        }

        public string Name { get; }

        public object Value { get; }

        public DateTime Timestamp { get; }
    }
}
