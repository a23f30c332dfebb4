namespace TransferGUI.Resources
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the transfer GUI, looked up by name in the TransferGUI.Resources.TransferTexts
    /// resources; a text the resources do not hold comes back as its name.
    /// </summary>
    internal static class TransferTexts
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("TransferGUI.Resources.TransferTexts", typeof(TransferTexts).Assembly);
                }

                return resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string Advanced_Header => GetString(nameof(Advanced_Header));

        internal static string Breadcrumb_Download => GetString(nameof(Breadcrumb_Download));

        internal static string Breadcrumb_Upload => GetString(nameof(Breadcrumb_Upload));

        internal static string DatabaseUploadFailureMessage => GetString(nameof(DatabaseUploadFailureMessage));

        internal static string DatabaseUploadSuccessMessage => GetString(nameof(DatabaseUploadSuccessMessage));

        internal static string DisconnectedTarget_LogMessage => GetString(nameof(DisconnectedTarget_LogMessage));

        internal static string DoNotDisconnectWarning => GetString(nameof(DoNotDisconnectWarning));

        internal static string DownloadFailureMessage => GetString(nameof(DownloadFailureMessage));

        internal static string DownloadSuccessMessage => GetString(nameof(DownloadSuccessMessage));

        internal static string DownloadSummaryFailure => GetString(nameof(DownloadSummaryFailure));

        internal static string DownloadSummaryParital => GetString(nameof(DownloadSummaryParital));

        internal static string DownloadSummarySuccess => GetString(nameof(DownloadSummarySuccess));

        internal static string FileType_Directory => GetString(nameof(FileType_Directory));

        internal static string FileType_Directory_Indicator => GetString(nameof(FileType_Directory_Indicator));

        internal static string InfoDisabledTimeout => GetString(nameof(InfoDisabledTimeout));

        internal static string InvalidIpAddress_Message => GetString(nameof(InvalidIpAddress_Message));

        internal static string MultiTransferPasswordInfo => GetString(nameof(MultiTransferPasswordInfo));

        internal static string Next => GetString(nameof(Next));

        internal static string OverwriteDialogBoldMessage => GetString(nameof(OverwriteDialogBoldMessage));

        internal static string PasswordVerificationFailureMessage => GetString(nameof(PasswordVerificationFailureMessage));

        internal static string Previous => GetString(nameof(Previous));

        internal static string ReadyToTransfer => GetString(nameof(ReadyToTransfer));

        internal static string Successful => GetString(nameof(Successful));

        internal static string TargetComparisonResult_PlatformMismatch => GetString(nameof(TargetComparisonResult_PlatformMismatch));

        internal static string TargetComparisonResult_UnsupportedTerminal => GetString(nameof(TargetComparisonResult_UnsupportedTerminal));

        internal static string TargetComparisonResult_VersionMismatch => GetString(nameof(TargetComparisonResult_VersionMismatch));

        internal static string TargetSettings_Subtitle => GetString(nameof(TargetSettings_Subtitle));

        internal static string TargetSettings_Title => GetString(nameof(TargetSettings_Title));

        internal static string Target_Incompatibility_Message => GetString(nameof(Target_Incompatibility_Message));

        internal static string Transferring => GetString(nameof(Transferring));

        internal static string UnSuccessful => GetString(nameof(UnSuccessful));

        internal static string Upload => GetString(nameof(Upload));

        internal static string UploadDatabaseButton => GetString(nameof(UploadDatabaseButton));

        internal static string UploadDatabaseHeader_Subtitle => GetString(nameof(UploadDatabaseHeader_Subtitle));

        internal static string UploadDatabaseHeader_Title => GetString(nameof(UploadDatabaseHeader_Title));

        internal static string UploadDestination => GetString(nameof(UploadDestination));

        internal static string UploadFailureMessage => GetString(nameof(UploadFailureMessage));

        internal static string UploadProjectHeader_Subtitle => GetString(nameof(UploadProjectHeader_Subtitle));

        internal static string UploadProjectHeader_Title => GetString(nameof(UploadProjectHeader_Title));

        internal static string UploadSuccessMessage => GetString(nameof(UploadSuccessMessage));

        internal static string UploadSummaryFailure => GetString(nameof(UploadSummaryFailure));

        internal static string UploadSummarySuccess => GetString(nameof(UploadSummarySuccess));

        internal static string VerificationFailed => GetString(nameof(VerificationFailed));

        internal static string VerifyFailedMessage => GetString(nameof(VerifyFailedMessage));

        internal static string VerifySuccessMessage => GetString(nameof(VerifySuccessMessage));

        internal static string Verifying => GetString(nameof(Verifying));

        internal static string WrongPassword => GetString(nameof(WrongPassword));

        private static string GetString(string name)
        {
            try
            {
                return ResourceManager.GetString(name, Culture) ?? name;
            }
            catch (MissingManifestResourceException)
            {
                return name;
            }
        }
    }
}
