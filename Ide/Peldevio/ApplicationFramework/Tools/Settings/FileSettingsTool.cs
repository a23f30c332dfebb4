/*
 * Locates, loads and saves per-user settings files. A requested name is reduced to its file name
 * and resolved in the AppData folder. When the startup directory ships a default of that name, a
 * default_ prefixed copy is refreshed whenever it is missing or older, and the user file is in
 * turn refreshed from that copy. Settings objects are stored in a file named after their type plus
 * a configured extension, deserialized through IObjectDeserializationService and serialized
 * through IObjectSerializerFactoryLightIde. FileSettingsDTTool keeps the default copy in the
 * common documents folder and adds a lookup that places the resolved file there as well.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Xml;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Assertion = Core.Utilities.Assertion;
using log4net;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Settings
{
    /// <summary>
    /// File Settings tool which manages writing and reading serialized data from ApplicationFramework's Startup directory and AppData folder.
    /// </summary>
    [PeldevioTool]
    public class FileSettingsTool : ToolBase, IFileSettingsService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (FileSettingsTool));

        /// <summary>
        /// Appended to the type name to build each settings file name, for example "Ns.MySettings"
        /// followed by this extension.
        /// </summary>
        private static readonly string _settingsExtension = Texts.FileSettings_TemporaryFileNameExtension;

        /// <summary>
        /// Resolved lazily; its AppData folder is read again each time a path is built.
        /// </summary>
        private readonly ILazy<IApplicationSettings> _applicationSettings;


        /// <summary>
        /// Sets Name only on this path; the internal constructor leaves it unset.
        /// </summary>
        public FileSettingsTool() : this(ServiceContainerCF.GetServiceLazy<IApplicationSettings>())
        {
            Name = Texts.FileSettings_Tool_Name;
        }

        internal FileSettingsTool(ILazy<IApplicationSettings> applicationSettings)
        {
            Assertion.Assert.IsNotNull(applicationSettings, Texts.FileSettings_Application_Settings_Must_Be_Assigned);
            _applicationSettings = applicationSettings;
        }

        #region Tool overrides

        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Registers this tool as IFileSettingsService in addition to whatever the base
            // registers.
            RegisterService(typeof (IFileSettingsService));
        }

        #endregion


        #region IFileSettingsService

        /// <summary>
        /// Returns the full path location of file which has 'file input' as its name.
        /// </summary>
        /// <remarks>
        /// If the file doesn't exist in <see cref="IApplicationSettings.FolderInfo.AppDataFolder"/> copy it from where the Application resides.
        /// </remarks>
        protected virtual string FileName(string fileName)
        {
            // Any directory part of the argument is dropped, so every file resolves to the AppData
            // folder regardless of the path passed in.
            fileName = Path.GetFileName(fileName);
            string folder = _applicationSettings.Value.FolderInfo.AppDataFolder;
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            // Without a shipped default, the user path is returned as is, even when no file exists
            // there yet.
            if (NoDefaultFile(fileName))
                return UserFilePath(fileName);
            // Two-step refresh: a newer shipped default replaces the default_ copy, and a default_
            // copy newer than the user file replaces the user file, so a user file written after
            // the current default_ copy is kept.
            if (UpdateDefaultFileCopyPath(fileName))
                File.Copy(DefaultFilePath(fileName), DefaultFileCopyPath(fileName), true);
            if (UpdateUserFilePath(fileName))
                File.Copy(DefaultFileCopyPath(fileName), UserFilePath(fileName), true);
            return UserFilePath(fileName);
        }

        protected bool NoDefaultFile(string fileName)
        {
            return !File.Exists(DefaultFilePath(fileName));
        }

        /// <summary>
        /// True when the default_ copy is missing or the shipped default was written later than it.
        /// </summary>
        protected bool UpdateDefaultFileCopyPath(string fileName)
        {
            return !File.Exists(DefaultFileCopyPath(fileName)) ||
                   File.GetLastWriteTime(DefaultFilePath(fileName)) > File.GetLastWriteTime(DefaultFileCopyPath(fileName));
        }

        protected bool UpdateUserFilePath(string fileName)
        {
            return !File.Exists(UserFilePath(fileName)) ||
                   File.GetLastWriteTime(DefaultFileCopyPath(fileName)) > File.GetLastWriteTime(UserFilePath(fileName));
        }

        private string UserFilePath(string fileName)
        {
            return Path.Combine(_applicationSettings.Value.FolderInfo.AppDataFolder, fileName);
        }

        protected virtual string DefaultFilePath(string fileName)
        {
            return Path.Combine(PeldevioApplication.StartupPath, fileName);
            
        }

        protected virtual string DefaultFileCopyPath(string fileName)
        {
            // Maps, for example, settings.xml to default_settings.xml in the same folder as the
            // user file.
            return Path.Combine(_applicationSettings.Value.FolderInfo.AppDataFolder,
                string.Format("default_{0}{1}", Path.GetFileNameWithoutExtension(fileName), Path.GetExtension(fileName)));
        }

        /// <summary>
        /// Returns the folder path where the templates at import files are stored.
        /// </summary>
        protected virtual string ImportTemplateFolder
        {
            get
            {
                // The format text from TextsIde receives the AppData folder as its argument; the
                // folder is created on any access when missing.
                string importTemplateFolder = string.Format(TextsIde.FileSettingsTool_ImportTemplateFolder, _applicationSettings.Value.FolderInfo.AppDataFolder);
                if (!Directory.Exists(importTemplateFolder))
                    Directory.CreateDirectory(importTemplateFolder);

                return importTemplateFolder;
            }
        }
        

        protected virtual T LoadUserSettings<T>() where T: class,new()
        {
            // typeof(T) formats as the full type name, matching the name SaveUserSettings(object)
            // builds from the runtime type of a T instance.
            string settingsName = string.Format("{0}{1}", typeof(T), _settingsExtension);
            var settings = (T) LoadUserSettings(settingsName);

            // A missing, empty or unreadable file yields a freshly constructed instance instead of
            // null.
            if (settings == null)
                settings = new T();

            return settings;

        }

        protected virtual object LoadUserSettings(string settingsName)
        {
            // Serializes loads on this instance, including any file copies FileName performs.
            lock (this)
            {
                string filePath = FileName(settingsName);
                // No file means no settings; null is returned without logging.
                if (!File.Exists(filePath))
                    return null;

                try
                {
                    var result = ServiceContainerCF.GetService<IObjectDeserializationService>().GetObjectDeserializer().DeseralizeFile(filePath);

                    if (result == null)
                        _log.Warn(Texts.FileSettings_SettingsFileEmpty);

                    return result;
                }
                catch (FormatException e)
                {
                    // Format and XML errors are logged and returned as null so callers fall back
                    // to defaults; other exceptions reach the caller.
                    _log.Warn(Texts.FileSettings_FormatError + e.Message);
                    return null;
                }
                catch (XmlException e)
                {
                    _log.Error(Texts.FileSettings_XmlError, e);
                    return null;
                }

            }
        }

        protected virtual void SaveUserSettings(object obj)
        {
            // obj must not be null, since its runtime type names the file.
            SaveUserSettings(obj, obj.GetType() + _settingsExtension);
        }

        protected virtual void SaveUserSettings(object obj, string settingsName)
        {
            IObjectSerializerFactoryLightIde serializer = ServiceContainerCF.GetService<IObjectSerializerFactoryLightIde>();
            // Without a serializer service, the save is skipped silently.
            if (serializer == null)
                return;

            try
            {
                // Resolving the target through FileName may first seed it from the shipped default
                // before it is overwritten.
                serializer.GetSerializer().SerializeToFile(obj, FileName(settingsName));
            }
            catch (NotImplementedException)
            {
                // A serializer that throws NotImplementedException only logs a warning and the
                // save is dropped; other exceptions propagate.
                _log.Warn(Texts.FileSettings_NotImplementedForCurrentProject);
            }
        }

        #region IFileSettingsService Members

        /// <summary>
        /// Explicit interface members forward to the protected virtual methods, so subclass
        /// overrides apply behind the service.
        /// </summary>
        string IFileSettingsService.FileName(string givenFileName)
        {
            return FileName(givenFileName);
        }

        FileInfo[] IFileSettingsService.GetAppDataFiles(string searchPattern)
        {
            return _applicationSettings.Value.FolderInfo.GetAppDataFiles(searchPattern);
        }

        string IFileSettingsService.ImportTemplateFolder()
        {
            return ImportTemplateFolder;
        }

        T IFileSettingsService.LoadUserSettings<T>()
        {
            return LoadUserSettings<T>();
        }

        object IFileSettingsService.LoadUserSettings(string settingsName)
        {
            return LoadUserSettings(settingsName);
        }

        void IFileSettingsService.SaveUserSettings(object obj)
        {
            SaveUserSettings(obj);
        }

        void IFileSettingsService.SaveUserSettings(object obj, string settingsName)
        {
            SaveUserSettings(obj, settingsName);
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// File Settings tool which manages writing and reading serialized data from the common documents folder.
    /// </summary>
    /// <remarks>
    /// This is a DT tool with similar functionality as <see cref="FileSettingsTool" />,
    /// reading and writing its files in the common documents folder.
    /// </remarks>
    [Export(typeof(ITool))]
    public class FileSettingsDTTool : FileSettingsTool, IFileSettingsServiceIde
    {
        /// <summary>
        /// The base parameterless constructor runs first, so this Name replaces the one it sets.
        /// </summary>
        public FileSettingsDTTool()
        {
            Name = Texts.FileSettingsDTTool_Name;
        }

        #region ToolIde overrides

        /// <summary>
        /// Does not call base, so this override registers only IFileSettingsServiceIde and not
        /// IFileSettingsService.
        /// </summary>
        protected override void RegisterServices()
        {
            RegisterService(typeof(IFileSettingsServiceIde));
        }

        #endregion

        #region FileSettingsTool overrides

        protected string CommonApplicationDataFolder
        {
            get { return PeldevioApplicationDT.PeldevioApplicationCommonDocuments; }
        }

        /// <summary>
        /// Because FileName calls this virtual method, the inherited lookup also keeps its default_
        /// copy in the common documents folder, while the user file stays in AppData.
        /// </summary>
        protected override string DefaultFileCopyPath(string fileName)
        {
            return Path.Combine(CommonApplicationDataFolder,
                                string.Format("default_{0}{1}", Path.GetFileNameWithoutExtension(fileName), Path.GetExtension(fileName)));
        }

        protected string CommonFilePath(string fileName)
        {
            return Path.Combine(CommonApplicationDataFolder, fileName);
        }
        
        /// <summary>
        /// Mirrors UpdateUserFilePath, with the common-folder file as the target.
        /// </summary>
        protected bool UpdateCommonFilePath(string fileName)
        {
            return !File.Exists(CommonFilePath(fileName)) ||
                   File.GetLastWriteTime(DefaultFileCopyPath(fileName)) > File.GetLastWriteTime(CommonFilePath(fileName));
        }

        /// <summary>
        /// Same resolution as FileName, but the resulting file lives in the common documents folder
        /// and only that folder is created; the shipped default is still looked up in the startup
        /// directory.
        /// </summary>
        protected string FileNameInCommonApplicationDataFolder(string fileName)
        {
            fileName = Path.GetFileName(fileName);
            string folder = CommonApplicationDataFolder;
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            if (NoDefaultFile(fileName))
                return CommonFilePath(fileName);
            if (UpdateDefaultFileCopyPath(fileName))
                File.Copy(DefaultFilePath(fileName), DefaultFileCopyPath(fileName), true);
            if (UpdateCommonFilePath(fileName))
                File.Copy(DefaultFileCopyPath(fileName), CommonFilePath(fileName), true);
            return CommonFilePath(fileName);
        }

        #endregion


        #region IFileSettingsServiceDT members

        string IFileSettingsServiceIde.CommonApplicationDataFolder
        {
            get { return CommonApplicationDataFolder; }
        }

        string IFileSettingsServiceIde.FileNameInCommonApplicationDataFolder(string fileName)
        {
            return FileNameInCommonApplicationDataFolder(fileName);
        }

        #endregion
    }
}
