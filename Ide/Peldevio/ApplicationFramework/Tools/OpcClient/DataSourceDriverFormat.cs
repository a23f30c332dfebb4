namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Driver formats as the driver checks compare them with a controller's
    /// <see cref="Interfaces.Constants.DriverFormat"/> by value.
    /// </summary>
    internal enum DataSourceDriverFormat
    {
        /// <summary>
        /// A driver shipped as a package named by the controller's initialization string (the
        /// GEN2 format: its library name is the package's file name).
        /// </summary>
        PlugIn = (int)Interfaces.Constants.DriverFormat.GEN2,
    }
}
