/*
 * Keeps a list of recent project file names, capped by a settable maximum, with property change
 * notification and a way to save the list.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRecentProjectsList : INotifyPropertyChanged
    {
        bool AddFile(string fileName);
        System.Collections.Generic.List<string> FileNames { get; }
        int MaxNumberOfEntries { get; set; }
        bool RemoveFile(string fileName);
        bool RemoveOldestFileIfListIsTooLong();
        void SaveList();
    }
}
