namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// Reason why a node is ignored.
    /// </summary>
    public enum IgnoredReason
    {
        /// <summary>
        /// Unknown (0) is the default when no specific reason applies.
        /// </summary>
        Unknown = 0,
        UnsupportedType = 1,
        NonPrimitiveLeaf = 2,
        ArrayType = 3,
        PropertyType = 4,
        StructuralNode = 5,
        EmptyBrowseName = 6,
        Loop = 7,
        BrowseFailed = 8,
    }
}
