namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Properties
{
    /// <summary>
    /// Fixed strings of the template merge: the report line formats and the name of the lock that
    /// lets one merge run at a time. No code shows their text, so each stands as its own name.
    /// </summary>
    internal static class MergeUiConstantsIde
    {
        /// <summary>Format of one error list entry: {0} severity, {1} message.</summary>
        public const string MergeDetailsFormat = "MergeDetailsFormat";

        /// <summary>Format of one entry in the result dialog: {0} the entry.</summary>
        public const string TemplateMergeResultMessage = "TemplateMergeResultMessage";

        /// <summary>Name of the system-wide mutex held while a template merge runs.</summary>
        public const string MainTemplateMergeLockKey = "MainTemplateMergeLockKey";
    }
}
