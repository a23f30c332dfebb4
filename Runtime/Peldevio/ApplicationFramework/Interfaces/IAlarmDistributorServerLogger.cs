/*
 * Contract for a logger that keeps messages in a BindingList, so bound views see new entries.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{ 
    public interface IAlarmDistributorServerLogger
    {        
        BindingList<string> LogMessages { get; set; }

        void Log(string logString);
    }
}
