#region using

using System;
using log4net;
using Peldevio.ApplicationFramework.Common;

#endregion

namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
    /// <summary>
    /// Wraps XML serialization so that failures are logged.
    /// </summary>
    public class OutputDeviceSerializerHelper
    {
        /// <summary>
        /// One logger shared by all calls.
        /// </summary>
        private static readonly ILog LOG = LogManager.GetLogger(typeof(OutputDeviceSerializerHelper));
        /// <summary>
        /// Errors are logged and then rethrown, so callers can tell a failed save from a successful
        /// one.
        /// </summary>
        public static void Save(string filePath, Type objectType, object objectToSave)
        {
            try
            {
                XmlTypeSerializer.Instance.Save(filePath, objectType, objectToSave);
            }
            catch (Exception ex)
            {
                // The file path is not part of the message; only the type name and exception are
                // logged.
                LOG.Error("Error Serializing Type: " + objectType.Name.ToString() + " to file path: ", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns null when reading fails or the loaded object is not an IOutputDevice.
        /// </summary>
        public static Peldevio.ApplicationFramework.Interfaces.IOutputDevice Load(string filePath, Type objectType)
        {
            try
            {
                return XmlTypeSerializer.Instance.Load(filePath, objectType) as Peldevio.ApplicationFramework.Interfaces.IOutputDevice;
            }
            catch (Exception ex)
            {
                LOG.Error("Error Deserializing Type: " + objectType.Name.ToString() + " from file path: ", ex);
                return null;
            }
        }
    }
}
