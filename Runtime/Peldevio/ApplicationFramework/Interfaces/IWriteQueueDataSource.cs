/*
 * A named data source whose data items are addressed by int cookies. SetValues and WriteValues
 * take a cookies array and a values array side by side and return a bool. ReadValue returns
 * success and passes the number back through an out double.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;



namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IWriteQueueDataSource
    {
        String Name { get; }
        string GetDataItemName(int cookie);
        bool IsValid(int cookie);
        bool SetValues(int[] cookies, object[] values);
        bool WriteValues(int[] cookies, object[] values);
        bool ReadValue(int cookie, out double outValue); 
        void SetValueFromSource(int cookie);
        void SetSetpointValue(int cookie, object value);
    }
}
