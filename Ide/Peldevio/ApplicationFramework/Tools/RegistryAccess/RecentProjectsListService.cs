using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Settings;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.RegistryAccess
{
    /// <summary>
    /// This is the recent project list implementation that Workbench uses to save the recently opened/saved projects
    /// </summary>
    /// <remarks>
    /// This is not normally a singleton service. We aren't following the norm here in order to maintain the semantics
    /// of the behavior of the class while allowing it to have Dependency Injection.
    /// </remarks>
    public class RecentProjectsListService : IRecentProjectsListService, INotifyPropertyChanged
    {
        private FileHelper m_FileHelper;

        /// <summary>
        /// Gets the file helper implementation.
        /// </summary>
        internal FileHelper FileHelper
        {
            private get { return m_FileHelper ?? (m_FileHelper = new FileHelper()); }
            set { m_FileHelper = value; }
        }

        /// <summary>
        /// This is the current key to the registry for obtaining the list of recently used projects
        /// </summary>
        /// <remarks>
        /// This value should not be shared among various implementations of this service class, since this
        /// class implementation maintains the semantics of how various projects were opened/previously saved etc.
        /// That way, several instances of Workbench can simultaneously run on a single PC, where each instance
        /// maintains its own list of recently used projects.
        /// </remarks>
        public string RegistryPath
        {
            get { return m_RegistryPath; }
            set
            {
                // Setting the same path again skips the key creation and the reload, so the list
                // in memory is kept.
                if (m_RegistryPath == value)
                {
                    return;
                } // Don't do anything if nothing's changed!! 
                m_RegistryPath = value;
                // The key is created before the load because AppRegistryKey returns null for a
                // missing key and the load would then throw.
                Registry.CurrentUser.CreateSubKey(m_RegistryPath, RegistryKeyPermissionCheck.Default);
                LoadRecentProjectsListFromRegistryPath();
            }
        }
        string m_RegistryPath = string.Empty;
        readonly List<string> m_Names;
        readonly ILazy<IRecentProjectListRegistryKeyProviderService> m_ApplicationRegistryKeyProviderService;
        PropertyChangedEventHandler m_PropertyChanged;

        /// <summary>
        /// Creates a project list based on the passed registry path
        /// </summary>
        public RecentProjectsListService() : this(ServiceContainerCF.GetServiceLazy<IRecentProjectListRegistryKeyProviderService>())
        {
            
        }

        public RecentProjectsListService(ILazy<IRecentProjectListRegistryKeyProviderService> recentProjectListRegistryKeyProviderService)
        {
            this.m_ApplicationRegistryKeyProviderService = recentProjectListRegistryKeyProviderService;
            // Create a name list for our class to use
            m_Names = new List<string>();
        }

        /// <summary>
        /// This is the registry key that represents the current app registry key.
        /// </summary>
        RegistryKey AppRegistryKey
        {
            get { return Registry.CurrentUser.OpenSubKey(RegistryPath, true); }
        }
        
        private List<string> FileNames 
        {
            get
            {
                // Entries whose file no longer exists are dropped here and the rest are capped at
                // MaxNumberOfEntries, so the list in memory can hold more than callers see.
                return m_Names.Where(FileExists).Take(m_MaxNumberOfEntries).ToList();
            }
        }

        /// <summary>
        /// Gets the import settings of the product.
        /// </summary>
        private IImportProductSettings ImportProductSettingsInstance
        {
            get { return ImportProductSettings.Instance; }
        }

        /// <summary>
        /// Gets the registry key path of the previous version of the application.
        /// </summary>
        private string PreviousApplicationRegistryKeyPath
        {
            get { return ImportProductSettingsInstance.PreviousApplicationRegistryKeyPath; }
        }

        /// <summary>
        /// Gets the registry key path of the recent project list of the previous version of the application.
        /// </summary>
        private string PreviousAssemblyFullyQualifiedRegistryKeyPath
        {
            get { return PreviousApplicationRegistryKeyPath + "\\" + m_ApplicationRegistryKeyProviderService.Value.RegistrySubKey; }
        }

        /// <summary>
        /// This is a value representing the total number of name stored in the registry 
        /// </summary>
        int m_MaxNumberOfEntries;

        /// <summary>
        /// Adds a file to the recent project list
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        bool AddFile(string file)
        {
            try
            {
                // Moving an existing entry to the front keeps the list free of duplicates, with
                // the newest first.
                if (m_Names.Contains(file))
                {
                    // Put the project at the top of the list
                    m_Names.Remove(file);
                }
                //Add the new project to the list
                m_Names.Insert(0, file);

                var handler = m_PropertyChanged;
                if (handler == null)
                    return true;
                handler(this, new PropertyChangedEventArgs("FileNames"));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Removes the specified file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns></returns>
        bool RemoveFile(string file)
        {
            if (m_Names.Remove(file) == false)
                return false;

            var handler = m_PropertyChanged;
            if (handler == null)
                return true;
            handler(this, new PropertyChangedEventArgs("FileNames"));
            return true;
        }

        /// <summary>
        /// Removes the oldest file if list is too long.
        /// </summary>
        /// <returns></returns>
        bool RemoveOldestFileIfListIsTooLong()
        {
            // With a maximum of 5 and 6 names this removes index 5, the oldest name in the
            // list.
            if (m_Names.Count <= m_MaxNumberOfEntries)
                return false;
            m_Names.RemoveAt(m_Names.Count - 1);
            return true;
        }

        /// <summary>
        /// Saves the recent project list to the passed registry key.
        /// </summary>
        void SaveToRegistry()
        {
            // All existing values are deleted first so that entries beyond the new count do not
            // survive from a longer earlier list.
            RegistryKey appRegistryKey = AppRegistryKey;
            string[] regValues = appRegistryKey.GetValueNames();
            for (int counter = 0; counter < regValues.Length; counter++)
            {
                //Remove the project from the key
                string proj = regValues[counter];
                appRegistryKey.DeleteValue(proj);
            }

            int count = 0;
            // need to write the names at an key but preserve the order.
            foreach (string name in FileNames)
            {
                // The value names "0", "1", "2" carry the order, because registry value names have
                // no order of their own.
                appRegistryKey.SetValue(string.Format("{0}", count), name, RegistryValueKind.String);
                count++;
            }
        }

        /// <summary>
        /// This method performs a download of registry keys from previous versions
        /// of the application into the current registry.
        /// </summary>
        private void ImportRecentProjectsFromPreviousVersionOfApplication()
        {
            // The import runs only when the user asked for one; otherwise only the current list is
            // kept.
            if (ImportProductSettingsInstance.IsImportRequested == false)
                return;

            int importCounter = 0;
            using (RegistryKey prevRegKey = GetPreviousAssemblyRegistryKey())
            {
                if (prevRegKey == null)
                {
                    // there is no previous registry key for the current registry path.
                    // nothing to actually do.
                    return;
                }
                foreach (var valueName in prevRegKey.GetValueNames())
                {
                    // Every value is counted, even one whose data is not a string and is added as
                    // null.
                    importCounter++;
                    // add it to our entries so they get saved to the current registry even if
                    // the user doesn't actually open the project.
                    m_Names.Add(prevRegKey.GetValue(valueName, string.Empty) as string);
                }

                // The names are saved and then read back so that entries whose files are missing
                // are dropped before the import is reported.
                SaveToRegistry();
                LoadRecentProjectsListFromRegistryPath();
            }

            ImportProductSettingsInstance.ReportImportedItem(ImportProductItem.RecentProjects, importCounter);
        }

        /// <summary>
        /// Gets the previous assembly version registry key.
        /// </summary>
        /// <param name="permissionCheck">Type of permission check.</param>
        /// <returns></returns>
        RegistryKey GetPreviousAssemblyRegistryKey(RegistryKeyPermissionCheck permissionCheck = RegistryKeyPermissionCheck.Default)
        {
            return GetRegistryKey(PreviousAssemblyFullyQualifiedRegistryKeyPath, permissionCheck);
        }

        /// <summary>
        /// Gets the registry key.
        /// </summary>
        /// <param name="registryPath">The registry path.</param>
        /// <param name="permissionCheck">The permission check.</param>
        /// <returns></returns>
        RegistryKey GetRegistryKey(string registryPath, RegistryKeyPermissionCheck permissionCheck = RegistryKeyPermissionCheck.Default)
        {
            // Disposing Registry.CurrentUser here only closes the handle; the returned subkey
            // stays open and the caller owns it.
            using (RegistryKey hkcu = Registry.CurrentUser)
            {
                return hkcu.OpenSubKey(registryPath, permissionCheck);
            }
        }

        /// <summary>
        /// Determines if the passed file exists.
        /// </summary>
        /// <param name="file">File name and full path to check.</param>
        /// <returns></returns>
        bool FileExists(string file)
        {
            return ((FileHelperCF)FileHelper).Exists(file);
        }

        /// <summary>
        /// Load and populate the recent name list from the recent name registry
        /// </summary>
        void LoadRecentProjectsListFromRegistryPath()
        {            
            // The list is cleared first, so loading replaces it and never merges with names
            // already in memory.
            m_Names.Clear();
            RegistryKey appRegistryKey = AppRegistryKey;
            string[] regValues = appRegistryKey.GetValueNames();            
            for (int counter = 0; counter < regValues.Length; counter++)
            {
                //Get the project from the key
                string proj = regValues[counter];
                // A value with no data would throw here.
                string fileName = appRegistryKey.GetValue(proj).ToString();

                //Add it to the project list
                if (FileExists(fileName) == false)
                    continue;
                
                m_Names.Add(fileName);
            }

            OnPropertyChanged("FileNames");
        }

        /// <summary>
        /// raises the property changed event as necessary.
        /// </summary>
        /// <param name="property"></param>
        private void OnPropertyChanged(string property)
        {
            var handler = m_PropertyChanged;

            if (handler == null)
                return;

            handler(this, new PropertyChangedEventArgs(property));
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { m_PropertyChanged += value; }
            remove { m_PropertyChanged -= value; }
        }

        #region Implementation of IRecentProjectsListService

        bool IRecentProjectsListService.AddFile(string file)
        {
            return AddFile(file);
        }

        bool IRecentProjectsListService.RemoveFile(string file)
        {
            return RemoveFile(file);
        }

        bool IRecentProjectsListService.RemoveOldestFileIfListIsTooLong()
        {
            return RemoveOldestFileIfListIsTooLong();
        }

        List<string> IRecentProjectsListService.FileNames
        {
            get { return FileNames; }
        }

        /// <summary>
        /// This is a value representing the total number of name stored in the registry 
        /// </summary>
        int IRecentProjectsListService.MaxNumberOfEntries
        {
            get { return m_MaxNumberOfEntries; }
            set { m_MaxNumberOfEntries = value; }
        }

        void IRecentProjectsListService.LoadList()
        {
            // Setting RegistryPath creates the key and loads the list, and this must happen before
            // the import, which saves into that key.
            RegistryPath = PeldevioApplicationDT.ApplicationRegistryKeyPath + "\\" +
                           m_ApplicationRegistryKeyProviderService.Value.RegistrySubKey;
            ImportRecentProjectsFromPreviousVersionOfApplication();
        }

        void IRecentProjectsListService.SaveList()
        {
            SaveToRegistry();
        }

        #endregion
    }
}
