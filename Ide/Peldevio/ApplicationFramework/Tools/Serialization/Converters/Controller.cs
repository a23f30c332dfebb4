namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The controller file attributes the brand and product name converter reads and writes, as the
    /// controller designer reads them: the protocol (the product) is looked up by Driver, the GEN2
    /// driver and its compatible driver file (the brand) by DriverInitializationString.
    /// </summary>
    internal static class Controller
    {
        public const string ProductName = "Driver";
        public const string BrandName = "DriverInitializationString";
        public const string DriverInitializationString = "DriverInitializationString";
        public const string DriverFormat = "DriverFormat";
    }
}
