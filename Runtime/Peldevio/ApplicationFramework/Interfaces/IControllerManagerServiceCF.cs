namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;

    /// <summary>
    /// This Interface is used to get <see cref="IControllerProtocol">Controller</see> objects.
    /// </summary>
    public interface IControllerManagerServiceCF
    {
        /// <summary>
        /// This method returns the protocol information of a driver.
        /// </summary>
        /// <param name="progID">The driver ProgID to return in the protocol object</param>
        /// <returns>The protocol class for the driver. </returns>
        /// <exception cref="ApplicationException">Thrown when a driver name that isn't already
        /// loaded in the system is passed.  </exception>
        IControllerProtocol GetControllersProtocol(string progID);

        /// <summary>
        /// Returns the ProgID of the installed driver that replaces the given 2.x ProgID, or null.
        /// </summary>
        string GetProgIdFromCorresponding2xProgId(string oldProgId);

        /// <summary>
        /// Returns the installed Gen2 driver whose initialization string is given, or null.
        /// </summary>
        IControllerProtocol GetGEN2Controller(string driverInitializationString);

        /// <summary>
        /// Returns the ProgID of the installed driver that replaces the given native ProgID, or null.
        /// </summary>
        string GetProgIdFromNativePredecessorProgId(string nativeProgId);

        /// <summary>
        /// Returns the initialization string of the driver that replaces the given native ProgID, or null.
        /// </summary>
        string GetInitStringFromProgId(string progId);

        /// <summary>
        /// Returns the driver that matches an older product name, or null.
        /// </summary>
        IControllerProtocol GetControllerFromCorrespondingProductName(string productName);

        /// <summary>
        /// Returns the ProgID of the Gen2 driver with the given initialization string, or an empty string.
        /// </summary>
        string GetCompatibleGde(string initializationString);
    }
}
