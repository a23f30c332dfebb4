using System;
namespace Peldevio.ApplicationFramework.Tools.DeviceManager {
    /// <summary>
    /// Parameter object for device manager command.
    /// </summary>
    public class DeviceManagerCommand {
        #region  Private Members
        //The device.
        private Type m_DeviceType;
        #endregion  Private Members
        #region  Public Properties
        /// <summary>
        /// Gets or sets device type.
        /// </summary>
        public Type DeviceType {
            // Type of device that AddNewDevice passes to the device manager service; may be any
            // type.
            get {
                return m_DeviceType;
            }

            set {
                m_DeviceType = value;
            }
        }
        #endregion  Public Properties
    }
}
