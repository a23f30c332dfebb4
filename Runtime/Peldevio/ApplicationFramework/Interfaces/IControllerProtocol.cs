namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;

    /// <summary>
    /// Provides a class that holds some protocol information about the driver.
    /// </summary>
    public interface IControllerProtocol
    {
        /// <summary>
        /// Gets or sets the BrandName property.
        /// </summary>
        string BrandName { get; set; }
        /// <summary>
        /// Gets or sets the Clsid property.
        /// </summary>
        ValueType Clsid { get; set; }
        /// <summary>
        /// Gets or sets the DriverName property.
        /// </summary>
        string DriverName { get; set; }
        /// <summary>
        /// Gets or sets the FileName property.
        /// </summary>
        string FileName { get; set; }
        /// <summary>
        /// Gets or sets the Name property.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the ProgId property.
        /// </summary>
        string ProgId { get; set; }
        /// <summary>
        /// Gets or sets the ProtocolName property.
        /// </summary>
        string ProtocolName { get; set; }
        /// <summary>
        /// Gets or sets the Version property.
        /// </summary>
        string Version { get; set; }
        /// <summary>
        /// Gets or sets the Application Flags Property.
        /// </summary>
        string AppFlags { get; set; }
        /// <summary>
        /// Gets or sets the Platform Flags Property.
        /// </summary>
        string PlatformFlags { get; set; }
        /// <summary>
        /// Gets or sets the Com Flags Property.
        /// </summary>
        string ComFlags { get; set; }
        /// <summary>
        /// Gets or sets the format of the driver.
        /// </summary>
        Constants.DriverFormat DriverFormat { get; set; }
        /// <summary>
        /// Gets or sets whether the driver has passed quality assurance.
        /// </summary>
        bool IsQualityAssured { get; set; }

        /// <summary>
        /// The initialization string (driver file) a Gen2 driver is found by.
        /// </summary>
        string DriverInitializationString { get; set; }
    }
}
