/*
 * A change-notifying list of recent project file names with a settable maximum size; adding,
 * removing and trimming the oldest entry each return a bool, and the list can be loaded and saved.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRecentProjectsListService : INotifyPropertyChanged
    {
        bool AddFile(string fileName);
        List<string> FileNames { get; }
        int MaxNumberOfEntries { get; set; }
        bool RemoveFile(string fileName);
        bool RemoveOldestFileIfListIsTooLong();
        void LoadList();
        void SaveList();
    }
}
