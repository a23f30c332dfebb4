namespace Peldevio.ApplicationFramework.Tools.Build.DotNetRunner
{
    /// <summary>
    /// Error numbers of the errors the .NET runner reports into the error list.
    /// </summary>
    internal static class FaultCode
    {
        /// <summary>
        /// An error that belongs to no file, line or column.
        /// </summary>
        public const string GENERAL_ERROR = "GENERAL_ERROR";
    }
}
