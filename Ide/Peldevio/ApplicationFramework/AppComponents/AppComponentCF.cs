namespace Peldevio.ApplicationFramework.AppComponents
{
    /// <summary>
    /// The application components of a running HMI. The IDE runs no HMI, so it has none.
    /// </summary>
    public static class AppComponentCF
    {
        /// <summary>
        /// The running HMI application component; null where none runs.
        /// </summary>
        public static object HMI
        {
            get { return null; }
        }
    }
}
