/*
 * Implements the data source driver interface with no driver behind it. It reports the driver as
 * not loaded, returns null for the driver object and file, declines to show settings, and ignores
 * every init, save, load, delete and path call. No member holds state.
 */
using System;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class NullDataSourceDriver : IDataSourceDriver
    {
        /// <summary>
        /// False, consistent with DriverObject returning null.
        /// </summary>
        bool IDataSourceDriver.IsDriverLoaded { get { return false; } }
        object IDataSourceDriver.DriverObject { get { return null; } }
        /// <summary>
        /// Write-only setter that discards the wait mode.
        /// </summary>
        ControllerDriverWaitMode IDataSourceDriver.WaitMode { set { } }

        void IDataSourceDriver.InitDriver(string projectPath, string controllerName){}
        void IDataSourceDriver.SaveDriverSettings(){}
        void IDataSourceDriver.SaveDriverSettings(string projectPath, string controllerName){}
        void IDataSourceDriver.LoadDriverSettings(){}
        void IDataSourceDriver.DeleteDriverSettings(string projectPath, string controllerName){}
        /// <summary>
        /// Both ShowDriverSettings overloads also return false, and the delegate overload never
        /// invokes isDriverOpenDelegate.
        /// </summary>
        bool IDataSourceDriver.SupportsShowDriverSettings(object dialogStarter) { return false; }
        bool IDataSourceDriver.ShowDriverSettings(object dialogStarter, IntPtr hwndParent){ return false; }
        bool IDataSourceDriver.ShowDriverSettings(object dialogStarter, IntPtr hwndParent, Func<bool> isDriverOpenDelegate){ return false; }
        void IDataSourceDriver.PutTargetSystemInformationToDriver(){}
        /// <summary>
        /// Returns null rather than an empty string, so callers must handle null.
        /// </summary>
        string IDataSourceDriver.GetDriverFile(string name, TargetPlatform platform) { return null; }
        void IDataSourceDriver.PutProjectPathToDriver(string projectPath){}
    }
}
