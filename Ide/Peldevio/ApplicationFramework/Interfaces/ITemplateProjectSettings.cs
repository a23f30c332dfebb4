namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// What a template project lets the extension projects built on it do, and how its sources and
    /// backups are handled.
    /// </summary>
    public interface ITemplateProjectSettings : System.ICloneable
    {
        bool PermitExtensionProjectDataLoggers { get; set; }

        bool PermitExtensionProjectAlarmServer { get; set; }

        ushort ExtensionProjectMinimumPollGroupInterval { get; set; }

        bool ExtensionProjectSetsStartupScreen { get; set; }

        bool PermitExtensionProjectScreenScripts { get; set; }

        bool AlwaysDownloadProjectSources { get; set; }

        string DownloadProjectSourcesPassword { get; set; }

        bool ExtensionProjectControlsSystemTab { get; set; }

        bool AlwaysBackupProjectToMemoryCard { get; set; }

        int NumberOfBackupsToKeep { get; set; }
    }
}
