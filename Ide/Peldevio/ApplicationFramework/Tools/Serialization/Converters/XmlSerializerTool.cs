namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Names of the serialized driver containers' properties the converters read.
    /// </summary>
    internal static class XmlSerializerTool
    {
        /// <summary>
        /// The container's driver (ProgId) attribute, as the driver file reader names it.
        /// </summary>
        public const string PropertyName = "Driver";
    }
}
