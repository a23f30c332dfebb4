// Stand-in for the enums of the WiX Burn bootstrapper application API (not served), with the values its callers name.
namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    public enum LaunchAction { Unknown, Help, Layout, Uninstall, Cache, Install, Modify, Repair, UpdateReplace, UpdateReplaceEmbedded }

    public enum Display { Unknown, Embedded, None, Passive, Full }

    public enum RelationType { None, Detect, Upgrade, Addon, Patch, Dependent, Update }

    public enum ResumeType { None, Invalid, Interrupted, RebootPending, Reboot, Suspend, Arp }

    public enum PackageState { Unknown, Obsolete, Absent, Cached, Present, Superseded }

    public enum RequestState { None, ForceAbsent, Absent, Cache, Present, Repair }

    public enum ApplyRestart { None, RestartRequired, RestartInitiated }

    public enum LogLevel { None, Standard, Verbose, Debug, Error }

    public enum ErrorType { Elevate, WindowsInstaller, ExePackage }

    public enum Result { Error = -1, None = 0, Ok, Cancel, Abort, Retry, Ignore, Yes, No, Close, Help, TryAgain, Continue, Restart = 0x8000 }
}
