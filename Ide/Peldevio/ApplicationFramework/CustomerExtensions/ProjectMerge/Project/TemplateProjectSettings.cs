using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    /// <summary>
    /// Settings from an extension project that can be configured
    /// </summary>
    public class TemplateProjectSettings : ITemplateProjectSettings, ICloneable
    {
        /// <summary>
        /// Lazy builds one shared default instance on first use. Callers who get it through
        /// ReadSettingsSafe share that object, so changing it changes the defaults for everyone.
        /// </summary>
        private static readonly Lazy<TemplateProjectSettings> DefaultSettings = new Lazy<TemplateProjectSettings>(() => new TemplateProjectSettings());

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateProjectSettings"/> class.
        /// </summary>
        public TemplateProjectSettings()
        {
            // The defaults let extension projects add data loggers, the alarm server and the
            // startup screen. Screen scripts and the system tab stay with the main project unless
            // these are changed.
            this.PermitExtensionProjectDataLoggers = true;
            this.NumberOfBackupsToKeep = 5;
            this.PermitExtensionProjectAlarmServer = true;
            // With 0, extension projects get no lower limit on the poll group interval.
            this.ExtensionProjectMinimumPollGroupInterval = 0;
            this.ExtensionProjectSetsStartupScreen = true;
            this.PermitExtensionProjectScreenScripts = false;
            this.AlwaysDownloadProjectSources = false;
            this.DownloadProjectSourcesPassword = string.Empty;
            this.ExtensionProjectControlsSystemTab = false;
            this.AlwaysBackupProjectToMemoryCard = false;
        }

        /// <summary>
        /// Gets an instance of the ITemplateProjectSettings
        /// </summary>
        /// <param name="settings">The settings you are planning on using, use null if you are expecting default settings.</param>
        /// <returns>Settings safe to use within a stream.</returns>
        public static ITemplateProjectSettings ReadSettingsSafe(ITemplateProjectSettings settings)
        {
            // A null argument returns the shared default instance rather than a new object.
            return settings ?? DefaultSettings.Value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [permit extension project data loggers].
        /// </summary>
        /// <value>
        /// <c>true</c> if [permit extension project data loggers]; otherwise, <c>false</c>.
        /// </value>
        public bool PermitExtensionProjectDataLoggers { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [permit extension project alarm server].
        /// </summary>
        /// <value>
        /// <c>true</c> if [permit extension project alarm server]; otherwise, <c>false</c>.
        /// </value>
        public bool PermitExtensionProjectAlarmServer { get; set; }

        /// <summary>
        /// Gets or sets the minimum polling group interval for extension projects.
        /// </summary>
        /// <value>
        /// The minimum polling group interval for extension projects.
        /// </value>
        public ushort ExtensionProjectMinimumPollGroupInterval { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [extension project sets startup screen].
        /// </summary>
        /// <value>
        /// <c>true</c> if [extension project sets startup screen]; otherwise, <c>false</c>.
        /// </value>
        public bool ExtensionProjectSetsStartupScreen { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [permit extension project screen scripts].
        /// </summary>
        /// <value>
        /// <c>true</c> if [permit extension project screen scripts]; otherwise, <c>false</c>.
        /// </value>
        public bool PermitExtensionProjectScreenScripts { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [always download project sources].
        /// </summary>
        /// <value>
        /// <c>true</c> if [always download project sources]; otherwise, <c>false</c>.
        /// </value>
        public bool AlwaysDownloadProjectSources { get; set; }

        /// <summary>
        /// Gets or sets the download project sources password.
        /// </summary>
        /// <value>
        /// The download project sources password.
        /// </value>
        public string DownloadProjectSourcesPassword { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [extension project controls system tab].
        /// </summary>
        /// <value>
        /// <c>true</c> if [extension project controls system tab]; otherwise, <c>false</c>.
        /// </value>
        public bool ExtensionProjectControlsSystemTab { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [always backup project to memory card].
        /// </summary>
        /// <value>
        /// <c>true</c> if [always backup project to memory card]; otherwise, <c>false</c>.
        /// </value>
        public bool AlwaysBackupProjectToMemoryCard { get; set; }

        /// <summary>
        /// Gets or sets the number of backups to keep.
        /// </summary>
        /// <value>
        /// The number of backups to keep.
        /// </value>
        public int NumberOfBackupsToKeep { get; set; }

        /// <summary>
        /// Returns a copy of this object.
        /// </summary>
        /// <returns>Shallow copy of object.</returns>
        public object Clone()
        {
            // A shallow copy is enough, because every member is a value type or an immutable
            // string.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// The identifier of the template settings' designer view: the type's full name.
        /// </summary>
        public static string TypeName => typeof(TemplateProjectSettings).FullName;
    }
}
