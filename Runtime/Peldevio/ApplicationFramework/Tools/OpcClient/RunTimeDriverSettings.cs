using System;
using System.IO;
using System.Threading;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Interop.PropertyBag;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Display modeless driver settings dialog of a data source
    /// </summary>
    public class RunTimeDriverSettings
    {
        #region Private members

        private Thread thread;
        private EventHandler closed;

        private static readonly ILog log =
            LogManager.GetLogger(typeof(RunTimeDriverSettings));

        private readonly string controllerName;

        #endregion

        #region Constructor & destructor

        /// <summary>
        /// Construct driver settings object
        /// </summary>
        /// <param name="controllerName">
        /// Controller name of driver to show properties
        /// </param>
        /// <param name="parentWindowHandle">Owner window</param>
        /// <param name="showControllerSettingsDialogFallback">Fallback dialog</param>
        public RunTimeDriverSettings(
            string controllerName, IntPtr parentWindowHandle, Func<bool> showControllerSettingsDialogFallback)
        {
            this.controllerName = controllerName;
            parent = parentWindowHandle;
            this.showControllerSettingsDialogFallback = showControllerSettingsDialogFallback;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Present driver settings UI
        /// </summary>
        public void Show()
        {
            ShowModeless();
        }

        /// <summary>
        /// Get a flag indicating if driver supports driver settings UI
        /// </summary>
        public bool IsSupported
        {
            get
            {
                try
                {
                    if (DataSourceContainer != null)
                    {
                        if (DataSourceContainer.IsActive)
                        {
                            return DataSourceContainer.SupportsShowDriverSettings(null);
                        }
                    }

                    return RawDriver != null && DataSource != null &&
                        DataSource.SupportsShowDriverSettings(RawDriver);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        #endregion

        #region Private members

        private IOpcClientServiceCF OpcClientService =>
            opcClientService ?? (opcClientService = Core.Api.Service.ServiceContainerCF.GetService<IOpcClientServiceCF>());

        private IDataSourceContainer DataSourceContainer
        {
            get
            {
                foreach (var dataSourceContainer in OpcClientService.Controllers)
                {
                    if (dataSourceContainer.Name == controllerName)
                    {
                        return dataSourceContainer;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Show modeless driver dialog on separate thread
        /// </summary>
        private void ShowModeless()
        {
            if (thread == null)
            {
                thread = new Thread(ShowModelessThreadProc);
                thread.Name = "Driver settings dialog window thread";
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Holds the window thread method
        /// </summary>
        private void ShowModelessThreadProc()
        {
            if (DataSourceContainer != null && DataSourceContainer.IsActive)
            {
                ShowSettingsOnSessionDriver();
            }
            else
            {
                ShowRawDriverSettings();
            }

            SignalClose();

            thread = null;
        }

        /// <summary>
        /// Attempt to show driver settings UI using session driver
        /// </summary>
        private void ShowSettingsOnSessionDriver()
        {
            try
            {
                if (DataSourceContainer.ShowDriverSettings(
                    null, parent, showControllerSettingsDialogFallback))
                {
                    DataSourceContainer.SaveDriverSettings();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat(
                    string.Format(CommonStrings.ShowDriverDialogError, controllerName), ex);
            }
        }

        /// <summary>
        /// Attempt to show driver settings UI using raw driver object
        /// </summary>
        private void ShowRawDriverSettings()
        {
            if (RawDriver == null || DataSource == null)
            {
                return;
            }

            try
            {
                if (DataSource.SupportsShowDriverSettings(RawDriver))
                {
                    ShowNativeDialog();
                }
                else
                {
                    ShowFallbackDialog();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat(
                    string.Format(CommonStrings.ShowDriverDialogError, controllerName), ex);
            }
        }

        /// <summary>
        /// Returns the native data source used to show the controller
        /// settings if not present it will be instantiated on a the first
        /// call.
        /// </summary>
        private BEDataSource DataSource
        {
            get
            {
                if (dataSource == null)
                {
                    dataSource = new BEDataSourceClass();
                }

                return dataSource;
            }
        }

        /// <summary>
        /// Returns the raw driver required for the DataSource to show its
        /// settings UI if not present it will be instantiated on a the first
        /// call.
        /// </summary>
        private object RawDriver
        {
            get
            {
                if (rawDriver == null)
                {
                    rawDriver = LoadRawDriver();
                }

                return rawDriver;
            }
        }

        private object LoadRawDriver()
        {
            var settings = OpcClientService.LoadControllerRunTimeSettings(PeldevioApplication.DriverSettingsLocalAppDataFolder);

            foreach (var setting in settings)
            {
                if (setting.Key == controllerName)
                {
                    try
                    {
                        return DataSource.LoadRawDriver(setting.Value.Driver);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Show driver native driver settings UI
        /// </summary>
        private void ShowNativeDialog()
        {
            var fileName = Path.Combine(
                PeldevioApplication.DriverSettingsLocalAppDataFolder, controllerName + ".settings");

            // if it exists, we want to reload the settings
            if (File.Exists(fileName))
            {
                BEPropertyBag bag = new BEPropertyBagClass();
                bag.LoadObjectFromFile(fileName, RawDriver);
            }

            if (DataSource.ShowDriverSettings(RawDriver))
            {
                BEPropertyBag bag = new BEPropertyBagClass();
                bag.SaveObjectToFile(fileName, RawDriver, controllerName);
            }
        }

        /// <summary>
        /// Show driver fall back dialog box
        /// </summary>
        private void ShowFallbackDialog()
        {
            if (showControllerSettingsDialogFallback != null)
            {
                showControllerSettingsDialogFallback();
            }
        }

        /// <summary>
        /// Signal modeless driver settings closed
        /// </summary>
        private void SignalClose()
        {
            // Need to avoid signaling this event as part of the app teardown
            if (!PeldevioApplication.IsShuttingDown && closed != null)
            {
                closed(this, EventArgs.Empty);
            }
        }

        public event EventHandler Closed
        {
            add { closed += value; }
            remove { closed -= value; }
        }

        #endregion

        #region Private fields

        private BEDataSource dataSource;
        private object rawDriver;
        private IOpcClientServiceCF opcClientService;
        private IntPtr parent;
        private Func<bool> showControllerSettingsDialogFallback;

        #endregion
    }
}
