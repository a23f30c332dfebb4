using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Names the driver cross-reference metadata and the transfer client copier use. The
    /// executable and its config ending are the literals the transfer client's binaries list
    /// (ApplicationConstants.Binaries) and the other copier use; no code shows the metadata
    /// names, so they stand as the members are named.
    /// </summary>
    internal static class ProjectManagerConstants
    {
        public const string DriversItemName = nameof(DriversItemName);
        public const string DesignerProjectItemVersion = nameof(DesignerProjectItemVersion);
        public const string DesignerProjectItemName = nameof(DesignerProjectItemName);
        public const string DesignerProjectItemLicenseNumber = nameof(DesignerProjectItemLicenseNumber);
        public const string DesignerProjectItemNumbers = nameof(DesignerProjectItemNumbers);
        public const string ExecutableName = ApplicationConstants.Binaries.X3TransferClient;
        public const string ConfigFileExtension = FileExtensions.DotConfig;
    }
}
