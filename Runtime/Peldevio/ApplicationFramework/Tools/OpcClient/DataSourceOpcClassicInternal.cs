using System;
using System.Collections.Generic;
using System.IO;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Lifecycle;
using Core.Api.Platform;
using Core.Api.Utilities;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// This is an internal class that implements the OPC classic data source. Therefore the name has 
    /// the postfix Internal.
    /// </summary>
    public class DataSourceOpcClassicInternal : DataSourceOpcClassicBase, IDataSourceDriver
    {
        #region members

        IControllerDriver                ControllerDriver;                                // contains driver
        private readonly ILazy<IOpcClientServiceCF> m_OpcClientServiceCF;
        private readonly ILazy<IBrandService> m_brandService;
        private readonly ILazy<IDriverLicensePathServiceCF> m_driverLicensePathService;

        #endregion

        public DataSourceOpcClassicInternal(
            IDataSourceContainer dataSourceContainer,
            IDataSourceOpcClassic currentDataSource)
            : this(dataSourceContainer, currentDataSource, ServiceContainerCF.GetServiceLazy<IOpcClientServiceCF>(), ServiceContainerCF.GetServiceLazy<IBrandService>(), ServiceContainerCF.GetServiceLazy<IDriverLicensePathServiceCF>())
        {
        }

        public DataSourceOpcClassicInternal(
            IDataSourceContainer dataSourceContainer,
            IDataSourceOpcClassic currentDataSource,
            ILazy<IOpcClientServiceCF> opcClientServiceCF,
            ILazy<IBrandService> brandService,
            ILazy<IDriverLicensePathServiceCF> driverLicensePathService)
            : base(dataSourceContainer, currentDataSource)
        {
            m_OpcClientServiceCF = opcClientServiceCF;
            m_brandService = brandService;
            m_driverLicensePathService = driverLicensePathService;
        }

        #region protected methods

        /// <summary>
        /// Type specific handling
        /// </summary>
        protected override void Run()
        {
            // The base run comes first. The driver number is sent only when InitDriver has already
            // created ControllerDriver, because PutDriverNumberToDriver returns without doing
            // anything when it is null.
            base.Run();

            // inform driver with driver number
            PutDriverNumberToDriver(m_OpcClientServiceCF.Value.GetDriverNumber());

            // Alarm support is checked on every run, and m_HasExternalAlarms is overwritten with
            // the result.
            InitializeExternalAlarms();
        }

        /// <summary>
        /// Type specific handling
        /// </summary>
        protected override void Stop()
        {
            // The alarm client is stopped before base.Stop so it no longer reacts while the data
            // source shuts down. The cast assumes the client created by the alarm service
            // implements IStoppable.
            if (ExternalAlarmClient != null)
            {
                ((IStoppable) ExternalAlarmClient).Stop();
            }

            base.Stop();
            // Stop leaves ControllerDriver null, so after a stop every driver call below becomes a
            // silent no-op until InitDriver runs again and builds a new driver.
            ControllerDriver.DisposeDisposable();
            ControllerDriver = null;
        }

        /// <summary>
        /// Called to dispose external alarm adapters when Dispose is called.
        /// </summary>
        protected override bool Dispose()
        {
            // When the base reports that nothing was disposed, the alarm client is left alone and
            // false is passed on to the caller.
            if (!base.Dispose())
            {
                return false;
            }

            // Stop only stops the alarm client, so it is released here. The cast assumes the
            // client implements IDisposable.
            if (ExternalAlarmClient != null)
            {
                ((IDisposable)ExternalAlarmClient).Dispose();
            }

            return true;
        }

        /// <summary>
        /// Checks if the controller supports external alarms.
        /// If it does, a new ExternalAlarmClient is created.
        /// </summary>
        private void InitializeExternalAlarms()
        {
            m_HasExternalAlarms = IsExternalAlarmSupported;
            if (m_HasExternalAlarms)
            {
                CreateExternalAlarmClient();
            }
        }

        /// <summary>
        /// Creates a new ExternalAlarmClient using the registered service.
        /// </summary>
        private void CreateExternalAlarmClient()
        {
            // GetService is used here, not GetServiceSafe, because IsExternalAlarmSupported has
            // already confirmed that the service is present.
            var externalAlarmClientService = ServiceContainerCF.GetService<Interfaces.ExternalAlarm.IExternalAlarmClientService>();
            ExternalAlarmClient = externalAlarmClientService.CreateExternalAlarmClient(
                DataSourceContainer);
        }

        /// <summary>
        /// Driver has external alarms, if the controller supports alarm events and the external alarm client service is present.
        /// </summary>
        private bool IsExternalAlarmSupported
        {
            get
            {
                // Any exception from the controller source or the service lookup counts as "no
                // alarms", so Run never fails on this check.
                try
                {
                    if (ControllerSource == null)
                    {
                        return false;
                    }

                    // Both conditions must hold. Without the service, CreateExternalAlarmClient
                    // would have no service to create a client from.
                    return (ControllerSource.IsAlarmEventsSupported) && ServiceContainerCF.Instance.IsServicePresent<Interfaces.ExternalAlarm.IExternalAlarmClientService>();
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <inheritdoc />
        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            List<string> fileList = new List<string>(base.GetBuildFiles(sourcePath, fileName, buildTarget));

            // add the license file as well
            string filePath = GetFullLicenseFilePath(buildTarget);
            // The licence file is added only if it exists on disk, so a build without a licence
            // still succeeds with just the base files.
            if (File.Exists(filePath))
            {
                fileList.Add(filePath);
            }

            return fileList.ToArray();
        }

        /// <summary>
        /// Get the full path of the license file based on the given build target
        /// </summary>
        /// <param name="buildTarget">The build target</param>
        /// <returns>the full file path</returns>
        private string GetFullLicenseFilePath(TargetPlatform buildTarget)
        {
            // The path depends only on the container, so buildTarget has no effect on the result.
            return m_driverLicensePathService.Value.GenerateFullLicensePath(this.DataSourceContainer);
        }

        #region Private methods

        /// <summary>
        /// Indicates whether the driver has been loaded.
        /// </summary>
        protected override bool IsDriverLoaded
        {
            get
            {
                // A null driver here means InitDriver was never called or Stop has already cleared
                // it.
                if (ControllerDriver == null)
                {
                    return false;
                }

                return ControllerDriver.IsDriverLoaded;
            }
        }

        #endregion

        #region IDataSourceCommon, IDataSourceDriver interface implementation

        /// <summary>
        /// Returns the current driver object.
        /// </summary>
        protected virtual object DriverObject
        {
            get
            {
                object driverObject;

                // Reading the driver can throw a COM exception. Any exception is treated as "no
                // driver object" and null is returned.
                try
                {
                    if (ControllerSource == null)
                        driverObject = null;
                    else if (ControllerSource.Driver == null)
                    {
                        driverObject = null;
                    }
                    else
                        driverObject = ControllerSource.Driver;
                }
                    // catch com exceptions
                catch (Exception )
                {
                    driverObject = null;
                }

                return driverObject;
            }
        }

        /// <summary>
        /// Initializes driver.
        /// </summary>
        /// <param name="driverName"></param>
        /// <param name="initializationString"></param>
        protected override void InitDriver(string driverName, string initializationString)
        {
            // A null or empty name leaves ControllerDriver null, so every driver method below does
            // nothing and IsDriverLoaded reports false.
            if (string.IsNullOrEmpty(driverName))
            {
                return; // no controller driver to initialize
            }

            // A second InitDriver call keeps the first driver and ignores the new name and
            // initialisation string.
            if (ControllerDriver != null)
            {
                return; // already initialized, this should not happen
            }

            // The driver is created before the project path is sent, because
            // PutProjectPathToDriver does nothing while ControllerDriver is null. The path is
            // skipped when the metadata service is missing or returns an empty path.
            ControllerDriver = new ControllerDriver(driverName, 
                initializationString, this.DataSourceContainer, this.ControllerSource);

            // inform driver about project path
            PutProjectPathToDriver(GetProjectPath());
  
        }

        /// <summary>
        /// Saves current driver settings to file system
        /// </summary>
        protected virtual void SaveDriverSettings()
        {
            if (ControllerDriver == null)
            {
                return;
            }

            ControllerDriver.SaveDriverSettings();
        }

        /// <summary>
        /// Method will be called after run or shut down process of application
        /// to allow last save operations.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        protected virtual void SaveDriverSettings(string path, string fileName)
        {
            if (ControllerDriver == null)
            {
                return ;
            }

            ControllerDriver.SaveDriverSettings(path, fileName);
        }

        /// <summary>
        /// Removes the driver settings.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        protected virtual void DeleteDriverSettings(string path, string fileName)
        {
            if (ControllerDriver == null)
            {
                return ;
            }

            ControllerDriver.DeleteDriverSettings(path, fileName);
        }

        /// <summary>
        /// Indicates, if the driver supports a dialog for driver settings. If this function returns false, then the function
        /// ShowDriverSettins cannot be used.
        /// </summary>
        /// <param name="pDriver"></param>
        protected virtual bool SupportsShowDriverSettings(object pDriver)
        {
            if (ControllerSource == null)
                return false;
            return ControllerSource.SupportsShowDriverSettings(pDriver);
        }

        /// <summary>
        /// Shows driver settings dialog.
        /// </summary>
        /// <param name="pDriver"></param>
        /// <param name="parentWindowHandle"></param>
        /// <param name="showControllerSettingsDialogFallback"> </param>
        /// <returns></returns>
        protected virtual bool ShowDriverSettings(object pDriver, IntPtr parentWindowHandle, Func<bool> showControllerSettingsDialogFallback)
        {
            if (ControllerSource == null)
            {
                return false;
            }

            if (SupportsShowDriverSettings(pDriver))
            {
                // IsDriverSettingsOpen is true only while the modal dialog runs. If the dialog
                // throws, the flag stays true, because there is no finally block.
                IsDriverSettingsOpen = true;
                // The window handle is narrowed with ToInt32. On a 64-bit process this throws
                // OverflowException if the handle value does not fit in 32 bits.
                bool retVal = ControllerSource.ShowDriverSettingsParent(pDriver, parentWindowHandle.ToInt32());
                IsDriverSettingsOpen = false;
                return retVal;
            }
            else if (showControllerSettingsDialogFallback != null)
            {
                IsDriverSettingsOpen = true;
                bool retVal = showControllerSettingsDialogFallback();
                IsDriverSettingsOpen = false;
                return retVal;
            }
            return false;
        }

        /// <summary>
        /// Gets the target system information and transfers it to the driver.
        /// </summary>
        protected virtual void PutTargetSystemInformationToDriver()
        {
            if (ControllerSource == null)
            {
                return;
            }

            // Target information is sent only when the container has a non-empty string, so an
            // earlier value in the driver is not cleared by an empty one.
            if (string.IsNullOrEmpty(this.DataSourceContainer.TargetInfoString))
            {
                return;
            }

            ControllerSource.PutTargetSystemInformation(this.DataSourceContainer.TargetInfoString);
        }

        /// <summary>
        /// Gets the file name and the path of the driver file.
        /// </summary>
        /// <param name="progID"></param>
        /// <param name="buildTarget"> </param>
        /// <returns></returns>
        protected virtual string GetDriverFile(string progID, TargetPlatform buildTarget)
        {
            if (ControllerDriver == null)
            {
                return null;
            }

            return ControllerDriver.GetDriverFile(progID, buildTarget);
        }

        /// <summary>
        /// Tries to set the project path to the driver.
        /// </summary>
        /// <param name="path"></param>
        protected virtual void PutProjectPathToDriver(string path)
        {
            if (ControllerDriver == null || string.IsNullOrEmpty(path))
            {
                return;
            }

            ControllerDriver.PutProjectPathToDriver(path);
        }

        /// <summary>
        /// Gets the project path from the metadata service.
        /// </summary>
        /// <returns>the project pat or null</returns>
        public string GetProjectPath()
        {
            // GetServiceSafe is used so a missing service gives null instead of an exception.
            IControllerMetaDataService metaDataService = ServiceContainerCF.GetServiceSafe<IControllerMetaDataService>();

            // in case test environments return null.
            if (metaDataService == null)
            {
                return null;
            }

            return metaDataService.InitialPath;
        }

        /// <summary>
        /// Transfers the driver number to the underlying driver.
        /// </summary>
        protected virtual void PutDriverNumberToDriver(int driverNumber)
        {
            if (ControllerDriver == null)
            {
                return;
            }

            ControllerDriver.PutDriverNumberToDriver(driverNumber);
        }

        #endregion

        #region plc driver only methods

        /// <summary>
        /// Restore driver configuration
        /// </summary>
        protected virtual void LoadDriverSettings()
        {
            if (ControllerDriver == null)
            {
                return;
            }

            ControllerDriver.LoadDriverSettings();
        }

        #endregion

        #region Explicit interface implementation

        /// <summary>
        /// The explicit interface members forward to the protected virtual ones, so subclasses that
        /// override those also change what callers of IDataSourceDriver get.
        /// </summary>
        bool IDataSourceDriver.IsDriverLoaded => IsDriverLoaded;

        object IDataSourceDriver.DriverObject => DriverObject;

        void IDataSourceDriver.InitDriver(
            string driverName,
            string initializationString)
        {
            this.InitDriver(driverName, initializationString);
        }

        void IDataSourceDriver.SaveDriverSettings()
        {
            this.SaveDriverSettings();
        }

        void IDataSourceDriver.SaveDriverSettings(
            string path,
            string fileName)
        {
            this.SaveDriverSettings(path, fileName);
        }

        void IDataSourceDriver.DeleteDriverSettings(
            string path,
            string fileName)
        {
            this.DeleteDriverSettings(path, fileName);
        }

        bool IDataSourceDriver.SupportsShowDriverSettings(
            object driver)
        {
            return this.SupportsShowDriverSettings(driver);
        }

        bool IDataSourceDriver.ShowDriverSettings(
            object driver,
            IntPtr parentWindowHandle)
        {
            // This overload has no fallback dialog. When the driver cannot show its own settings,
            // the result is false.
            return this.ShowDriverSettings(driver, parentWindowHandle, null);
        }

        bool IDataSourceDriver.ShowDriverSettings(
            object driver,
            IntPtr parentWindowHandle,
            Func<bool> showControllerSettingsDialogFallback)
        {
            return this.ShowDriverSettings(driver, parentWindowHandle, showControllerSettingsDialogFallback);
        }

        void IDataSourceDriver.PutTargetSystemInformationToDriver()
        {
            this.PutTargetSystemInformationToDriver();
        }

        string IDataSourceDriver.GetDriverFile(
            string progID,
            TargetPlatform buildTarget)
        {
            return this.GetDriverFile(progID, buildTarget);
        }

        void IDataSourceDriver.PutProjectPathToDriver(
            string path)
        {
            this.PutProjectPathToDriver(path);
        }

        void IDataSourceDriver.LoadDriverSettings()
        {
            LoadDriverSettings();
        }

        ControllerDriverWaitMode IDataSourceDriver.WaitMode
        {
            set
            {
                // Like the other members, this setter does nothing while no driver exists, i.e.
                // before InitDriver or after Stop.
                if (ControllerDriver == null)
                {
                    return;
                }

                ControllerDriver.WaitMode = value;
            }
        }

        #endregion

        #endregion
    }
}
