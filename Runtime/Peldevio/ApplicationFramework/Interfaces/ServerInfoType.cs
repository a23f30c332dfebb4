namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Kind of information a controller's data source reports (ServerInfoArgs).
    /// </summary>
    public enum ServerInfoType
    {
        Unkown = 0,
        Information,
        Warning,
        Error,
        ClearErrors,
        SetStatusBarText,
        OpcServerError,
        Initializing,
        Initialized,
        CheckReadiness,
        Disconnected,
        Resumed,
        ConnectionFailed,
        CommunicationFailure,
        CommunicationOrCreateSessionError,
        CommunicationEvents,
        QualityEvents,
        ComErrConnectionTimeOut,
        ComErrLicenseExceeded,
        ISSConnectionTimedOut,
        FailedAddItems,
        FailedAddItemsSync,
        FailedSubscription,
        ReadCompleted,
        WriteCompleted,
        NoMatchingEndpoint,
        ClientCertReject,
        ServerCertUntrusted,
    }
}
