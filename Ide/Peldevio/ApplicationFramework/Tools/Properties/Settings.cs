namespace Peldevio.ApplicationFramework.Tools.Properties
{
    using Peldevio.ApplicationFramework.Tools.ImportExport;

    /// <summary>
    /// The tool's settings that the create-series service reads.
    /// </summary>
    internal sealed class Settings
    {
        private static readonly Settings defaultInstance = new Settings();

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The prefix of the names a binding gives OPC client tags; the same root node the
        /// import helpers strip from bound data item names.
        /// </summary>
        public string OPCClient
        {
            get { return Expression.RootNode; }
        }
    }
}
