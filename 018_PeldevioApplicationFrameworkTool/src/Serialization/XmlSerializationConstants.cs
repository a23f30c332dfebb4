namespace Peldevio.ApplicationFramework.Tools.Serialization;

internal static class XmlSerializationConstants
{
    /// <summary>
    /// INCLUDES_TAG and INCLUDE_TAG hold their own field names, so renaming either field changes
    /// the tag text written to and expected in documents.
    /// </summary>
    public static readonly string INCLUDES_TAG = nameof(INCLUDES_TAG);
    public const string OBJECT_TAG = "Object";
    public const string INSTANCE_DESCRIPTOR_TAG = "InstanceDescriptor";
    public const string PROPERTY_TAG = "Property";
    public static readonly string INCLUDE_TAG = nameof(INCLUDE_TAG);
}
