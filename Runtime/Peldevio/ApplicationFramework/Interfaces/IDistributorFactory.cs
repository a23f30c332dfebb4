namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines an interface for a distribution factory (Singleton).
    /// The pattern in Distributor design is based on the AbstractFactory
    /// and you can find the documentation for this pattern in the Unit
    /// Test project or the link that specified in that page.
    /// </summary>
    /// <a href="http://en.wikipedia.org/wiki/Abstract_factory_pattern">http://en.wikipedia.org/wiki/Abstract_factory_pattern</a>
    public interface IDistributorFactory : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the printer distributor.
        /// </summary>
        /// <value>The printer distributor.</value>
        IPrinterDistributor PrinterDistributor { get; }

        /// <summary>
        /// Gets the distributor based on the selected receiver.
        /// </summary>
        /// <param name="receiver">The receiver.</param>
        /// <returns>The related distributor.</returns>
        IDistributor GetDistributor(IReceiver receiver);

        /// <summary>
        /// Loads the devices based on the source path.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        void LoadDevices(string sourcePath);

        /// <summary>
        /// Saves the state and configuration of this instance on the specified path.
        /// </summary>
        /// <param name="destinationPath">The destination path.</param>
        void SaveDevices(string destinationPath);
    }
}
