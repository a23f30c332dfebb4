namespace Peldevio.ApplicationFramework.Common.Serialization
{
    /// <summary>
    /// The namespace the serialized objects' attributes stand in: the component creator reads the array length
    /// under it that the object serializer writes in its own namespace.
    /// </summary>
    public static class ApplicationVariables
    {
        public const string PROJECT_NAMESPACE = SerializedObjectNodes.ObjectSerializerNamespaceUri;
    }
}
