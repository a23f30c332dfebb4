namespace Peldevio.ApplicationFramework.Tools.PropertyGrid
{
    /// <summary>
    /// XML names read from the property blacklist and appearance files.
    /// </summary>
    internal static class XmlConstants
    {
        /// <summary>
        /// The attribute that qualifies a property element with its type name.
        /// </summary>
        public const string attributeNameName = "name";
    }
}
