namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Implemented by extensions that support deep debugging.
    /// </summary>
    public interface IExtensionSupportsDeepDebugging
    {
        /// <summary>
        /// Gets the label that is excluded from deletion in deep debug.
        /// </summary>
        string LabelToExcludeFromDeletionInDeepDebug { get; }
    }
}
