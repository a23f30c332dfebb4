/*
 * Wraps a BEDataSource controller driver. The constructor loads the driver file, then gives the
 * driver a settings folder and reads its saved settings. Each IControllerDriver member forwards to
 * a protected virtual method. The file to load depends on design mode and the container's driver
 * format. COM failures become Gen2DriverLoadException, which is only logged; other load errors
 * show a message box and are rethrown outside design mode. Settings are kept as a JSON file named
 * after the data source container, under the project path in design mode and under the local
 * application data folder at runtime.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Core.Api.Application;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using log4net;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using ILazy = Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceCF>;

namespace Peldevio.ApplicationFramework.Tools.OpcClient;

public class ControllerDriver : IControllerDriver
{
    private const string WelderaElectronicsDriverName = "WelderaElectronics_GenericDriver_Pre3.WelderaElectronics_GenericDriver_Pre3";

    private static readonly ILog s_log = LogManager.GetLogger(typeof(ControllerDriver));

    private readonly IDataSourceContainer m_dataSourceContainer;
    private readonly BEDataSource m_driver;
    private readonly string m_driverFileName;
    private readonly string m_driverInitializationString;
    private readonly ILazy m_msgBoxService;
    /// <summary>
    /// Resolved on first use by DriverPropertiesService and cached; while the service isn't
    /// registered it stays null and the lookup is tried again on the next access.
    /// </summary>
    private IDriverPropertiesServiceCF m_driverPropertiesPersistentPersistenceService;

    /// <summary>
    /// Set only by PutProjectPathToDriver in design mode, where it serves as the settings folder,
    /// so it stays empty until a non-empty project path has been passed.
    /// </summary>
    private string m_projectPath = string.Empty;

    private bool m_driverLoaded;

    public ControllerDriver(string driverName, string initializationString, IDataSourceContainer dataSourceContainer, BEDataSource controllerSource)
        : this(driverName, initializationString, dataSourceContainer, controllerSource, ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>())
    {
    }

    private ControllerDriver(string driverName, string initializationString, IDataSourceContainer dataSourceContainer,
        BEDataSource controllerSource, ILazy msgBoxService)
    {
        m_driverFileName = driverName;
        m_dataSourceContainer = dataSourceContainer;
        m_driver = controllerSource;
        m_driverInitializationString = initializationString;
        m_msgBoxService = msgBoxService;
        // Loading runs inside the constructor, so outside design mode an unreadable or missing
        // driver file makes construction itself throw.
        LoadDriver();
    }

    /// <summary>
    /// Becomes true only after the driver file has loaded and the settings have been read; every
    /// failure handled in LoadDriver sets it back to false.
    /// </summary>
    protected virtual bool IsDriverLoaded
    {
        get
        {
            return m_driverLoaded;
        }
        private set
        {
            m_driverLoaded = value;
        }
    }

    protected virtual void LoadDriver()
    {
        // A null controller source leaves the driver unloaded without any error or message.
        if (m_driver == null)
        {
            return;
        }

        try
        {
            // The driver must be loaded before InitializeLibrary gives it a project path and reads
            // the saved settings into the container.
            InitDriver();
            InitializeLibrary();
        }
        catch (Gen2DriverLoadException ex)
        {
            // COM failures arrive here already wrapped by InitDriver; they are only logged, so
            // construction succeeds with IsDriverLoaded false.
            IsDriverLoaded = false;
            s_log.Warn($"{Path.GetFileNameWithoutExtension(m_dataSourceContainer.DriverInitializationString)} driver is not loaded.");
            s_log.Warn(ex.Message);
        }
        catch (Exception ex)
        {
            IsDriverLoaded = false;
            // For Gen2 the message names the container's initialization string without folder or
            // extension, for example C:\Drivers\Foo.dll gives Foo; other formats use the driver
            // name.
            string driverSearchName = m_dataSourceContainer.DriverFormat == DriverFormat.Gen2 ? Path.GetFileNameWithoutExtension(m_dataSourceContainer.DriverInitializationString) : m_driverFileName;
            string message = string.Format(TextsCF.FailedToLoadDriver.GetTranslation() + ". Driver file {0} cannot be found.", driverSearchName);
            var msg = m_msgBoxService;
            msg?.Value?.Show(message, TextsCF.DriverNotFound.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.None);
            // In design mode the message box is the only report and the error is swallowed; at
            // runtime it is also logged and rethrown to the caller.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            s_log.Warn(message, ex);
            throw;
        }
    }

    private void InitializeLibrary()
    {
        // In design mode this step is skipped, so the driver only gets a project path through
        // PutProjectPathToDriver.
        if (!PeldevioDesignerProperties.IsInDesignMode)
        {
            PutProjectPathToDriver(PeldevioApplication.DriverSettingsLocalAppDataFolder);
        }

        LoadDriverSettings();

        IsDriverLoaded = true;
    }

    /// <summary>
    /// Returns an empty string when the controller manager service is missing or knows no protocol
    /// for the ProgID.
    /// </summary>
    protected virtual string GetDriverFile(string progID, TargetPlatform buildTarget)
    {
        var driverFile = string.Empty;

        var controllerProtocol = ServiceContainerCF.GetServiceSafe<IControllerManagerServiceCF>()?.GetControllersProtocol(progID);

        if (controllerProtocol is not null)
        {
            driverFile = ServiceContainerCF.GetService<IFileLocationService>().GetDriverFilePath(controllerProtocol.FileName);

            if (controllerProtocol.DriverFormat == DriverFormat.Gen2)
            {
                // Gen2 paths lose their build-target tag, for example X_BuildTarget_Win.dll
                // becomes X.dll.
                driverFile = ReplaceDriverSuffix(controllerProtocol, driverFile);
            }
        }

        return driverFile;
    }

    private static string ReplaceDriverSuffix(IControllerProtocol controllerProtocol, string driverFile)
    {
        string regexSearch;
        // A file name with four dot-separated parts loses only the build-target tag; otherwise a
        // .dll path also loses the _Pre3 before it, so A_Pre3_BuildTarget_Win.dll becomes A.dll.
        if (Path.GetFileNameWithoutExtension(controllerProtocol.FileName).Split('.').Length == 4)
        {
            regexSearch = driverFile.EndsWith(".dll") ? @"_BuildTarget_[a-zA-z)]{1,6}" : @"_BuildTarget_[a-zA-z)]{1,6}";
        }
        else
        {
            regexSearch = driverFile.EndsWith(".dll") ? @"_Pre3_BuildTarget_[a-zA-z)]{1,6}" : @"_BuildTarget_[a-zA-z)]{1,6}";
        }

        const string newRegexValue = "";
        driverFile = Regex.Replace(driverFile, regexSearch, newRegexValue);

        return driverFile;
    }

    protected virtual void SaveDriverSettings()
    {
        SaveDriverSettings(DriverSettingsFolderPath, DriverSettingsFileName);
    }

    /// <summary>
    /// Nothing is written unless a driver name was given, both path and file name are non-empty and
    /// the properties service is registered.
    /// </summary>
    protected virtual void SaveDriverSettings(string path, string fileName)
    {
        if (!string.IsNullOrEmpty(m_driverFileName))
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(fileName))
            {
                return;
            }

            DriverPropertiesService?.SaveProperties(path, fileName, m_dataSourceContainer);
        }
    }

    protected virtual void DeleteDriverSettings(string path, string fileName)
    {
        DriverPropertiesService?.DeleteProperties(path, fileName);
    }

    protected virtual void PutProjectPathToDriver(string path)
    {
        if (m_driver == null)
        {
            return;
        }

        // In design mode only a non-empty path is remembered as the settings folder; the driver
        // receives the combined path either way.
        if (PeldevioDesignerProperties.IsInDesignMode && path != string.Empty)
        {
            m_projectPath = path;
        }

        // Example: path C:\Data and container Plc1 give C:\Data\DriverSettings\Plc1; an empty path
        // gives the relative folder DriverSettings\Plc1.
        var driverSettingsPath = Path.Combine(path, "DriverSettings");
        var fullPath = Path.Combine(driverSettingsPath, m_dataSourceContainer.Name);

        //Create directory in the LocalApplicationData directory
        CreatePath(driverSettingsPath);
        // CreatePath logs errors instead of throwing, so the driver may be handed a folder that
        // could not be created.
        CreatePath(fullPath);

        m_driver.PutProjectPath(fullPath);
    }

    protected virtual void PutDriverNumberToDriver(int driverNumber)
    {
        m_driver?.PutDriverNumber(driverNumber);
    }

    private IDriverPropertiesServiceCF DriverPropertiesService
    {
        get
        {
            return m_driverPropertiesPersistentPersistenceService ??= ServiceContainerCF.GetServiceSafe<IDriverPropertiesServiceCF>();
        }
    }

    private void LoadDriverSettings()
    {
        // Reads the container's JSON file into the container; in design mode the folder is empty
        // until a project path has been put.
        DriverPropertiesService?.LoadProperties(DriverSettingsFolderPath, DriverSettingsFileName, m_dataSourceContainer);
    }

    private string DriverSettingsFolderPath
    {
        get
        {
            return PeldevioDesignerProperties.IsInDesignMode ? m_projectPath : PeldevioApplication.DriverSettingsLocalAppDataFolder;
        }
    }

    private string DriverSettingsFileName
    {
        get
        {
            return $"{m_dataSourceContainer.Name}.json";
        }
    }

    private string DriverFileToLoad
    {
        get
        {
            // In design mode or for non-Gen2 formats the initialization string is used as it is; a
            // Gen2 runtime loads the same file name from the startup folder with extension .dll,
            // so D:\Proj\Foo.drv becomes {startup}\Foo.dll.
            return PeldevioDesignerProperties.IsInDesignMode || m_dataSourceContainer.DriverFormat != DriverFormat.Gen2 ? m_driverInitializationString : Path.ChangeExtension(Path.Combine(PeldevioApplication.StartupPath, Path.GetFileName(m_driverInitializationString)), ".dll");
        }
    }

    private void InitDriver()
    {
        try
        {
            // Only COM errors are wrapped; the FileNotFoundException for a missing file reaches
            // the general handler in LoadDriver and is rethrown at runtime.
            LoadDriver(DriverFileToLoad);
        }
        catch (COMException ex)
        {
            s_log.Error($"It can be caused by wrong file name. Maybe you missed '_Pre3' or '_Gen2' suffix. Error: {ex.Message} Source: {ex.StackTrace}");
            throw new Gen2DriverLoadException(DriverFileToLoad + " cannot be found.", ex);
        }

        // The check that the controller manager knows the driver name runs only in design mode.
        if (!PeldevioDesignerProperties.IsInDesignMode)
        {
            return;
        }

        if (!IsDriverSupported())
        {
            throw new Exception("Driver doesn't support inserted name " + m_driverFileName + ".");
        }
    }

    private void LoadDriver(string driverFileToLoad)
    {
        // These options are set before each load: CAB expansion only in design mode, certificate
        // verification from the application setting.
        m_driver.ExpandCab = PeldevioDesignerProperties.IsInDesignMode;
        m_driver.EnableCertificateVerification = PeldevioApplication.IsCertificateVerificationEnabled;

        // An empty file path loads the driver by name alone; a non-empty path must exist on disk.
        if (!string.IsNullOrEmpty(driverFileToLoad))
        {
            if (File.Exists(driverFileToLoad))
            {
                m_driver.LoadDriverWithInitializationString(m_driverFileName, driverFileToLoad);
            }
            else
            {
                throw new FileNotFoundException(null, driverFileToLoad);
            }
        }
        else
        {
            m_driver.LoadDriver(m_driverFileName);
        }
    }

    private bool IsDriverSupported()
    {
        var protocol = ServiceContainerCF.GetServiceSafe<IControllerManagerServiceCF>()?.GetControllersProtocol(m_driverFileName);
        
        // Also false when the controller manager service isn't registered.
        return protocol != null;
    }

    private static void CreatePath(string path)
    {
        try
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
        catch (Exception ex)
        {
            // All errors are logged and swallowed so a folder problem doesn't stop the driver from
            // loading.
            s_log.Error($"{path} (LocalApplicationData) directoy does not exist and can not create it. Error message: {ex.Message} Error stacktrace: {ex.StackTrace}");
        }
    }

    #region IControllerDriver Members

    /// <summary>
    /// These explicit members call the protected virtual methods, so a subclass override also takes
    /// effect when called through the interface.
    /// </summary>
    bool IControllerDriver.IsDriverLoaded
    {
        get { return IsDriverLoaded; }
    }

    void IControllerDriver.LoadDriver()
    { 
        LoadDriver(); 
    }

    string IControllerDriver.GetDriverFile(string progID, TargetPlatform buildTarget) 
    { 
        return GetDriverFile(progID, buildTarget); 
    }

    void IControllerDriver.SaveDriverSettings()
    {
        SaveDriverSettings(); 
    }

    void IControllerDriver.SaveDriverSettings(string path, string fileName) 
    { 
        SaveDriverSettings(path, fileName); 
    }

    void IControllerDriver.DeleteDriverSettings(string path, string fileName) 
    { 
        DeleteDriverSettings(path, fileName);
    }

    void IControllerDriver.PutProjectPathToDriver(string path) 
    { 
        PutProjectPathToDriver(path); 
    }

    void IControllerDriver.PutDriverNumberToDriver(int driverNumber) 
    { 
        PutDriverNumberToDriver(driverNumber); 
    }

    void IControllerDriver.LoadDriverSettings() 
    {
        LoadDriverSettings(); 
    }

    ControllerDriverWaitMode IControllerDriver.WaitMode
    {
        // The mode reaches the driver as its integer value and needs a non-null controller source.
        set { m_driver.SetWaitMode((int)value); }
    }

    #endregion
}
