namespace Storage.Settings
{
    /// <summary>
    /// Locally hosted storage provider settings
    /// </summary>
    public interface ILocallyHostedStorageProviderSettings : IStorageProviderSettings
    {
        /// <summary>
        /// The root directory or empty string to use default root directory.
        /// </summary>
        string RootDirectory { get; set; }

        /// <summary>
        /// Flag to check whether the maximum storage capacity is reached.
        /// </summary>
        bool CheckMaxSize { get; set; }
    }
}
