namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Enums of reasons for cancelling a request to edit a field (new field workflow)
    /// </summary>
    public enum CancellationReason
    {
        /// <summary>
        /// No reason given.
        /// </summary>
        None,

        /// <summary>
        /// The validation of the new context failed.
        /// </summary>
        ValidationFailure,

        /// <summary>
        /// The reason for the cancellation is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The user has explicitly cancelled the request.
        /// </summary>
        UserCancelled,

        /// <summary>
        /// The user declined the change.
        /// </summary>
        User,

        /// <summary>
        /// Another reason, e.g. a validator refused the value.
        /// </summary>
        Other
    }
}
