namespace AppDesigner.Resources
{
    /// <summary>
    /// The e-mail device's default texts (d...) and the names of its properties (p...) that it reports as changed.
    /// </summary>
    internal static class Tools
    {
        public const string dDeviceEmail = "Email";
        public const string dSubjectEmail = "Alarm notification";
        public const string dAlarmNotificationEmail = "EmailSender";

        public const string pFromNameEmail = "FromName";
        public const string pAlarmEmail = "FromEmailAddress";
        public const string pSMTPServerEmail = "SMTPServer";
        public const string pPortEmail = "Port";
        public const string pCodePageEmail = "CodePage";
        public const string pAuthModeEmail = "AuthMode";
        public const string pSecureModeEmail = "SslEncryptionMode";
        public const string pAdvancedEncryptionEmail = "AdvancedEncryption";
        public const string pAccountEmail = "EncryptedUserName";
        public const string pPasswordEmail = "EncryptedPassword";
        public const string pSubjectEmail = "Subject";
        public const string pBodyEmail = "Body";
        public const string pFilePathEmail = "AttachmentPaths";
        public const string pRetrySendingEmail = "RetrySending";
        public const string pTimeIntervalEmail = "TimeInterval";
    }
}
