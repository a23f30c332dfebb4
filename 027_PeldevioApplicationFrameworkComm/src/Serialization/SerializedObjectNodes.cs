using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    /// <summary>
    /// Element and attribute names of the project item files the object serializer writes and reads. The
    /// names are those the runtime's SerializerConstants and the project file converters read and write for
    /// the same elements; where no code shows a name, the member's own name stands for it.
    /// </summary>
    public static class SerializedObjectNodes
    {
        public const string NodeRootName = SerializerConstants.RootElementName;
        public const string ObjectNodeName = SerializerConstants.ObjectElementName;
        public const string ObjectSerializerNamespaceUri = SerializerConstants.SerializerNamespace;
        public const string NameAttributeName = SerializerConstants.NameAttributeName;

        /// <summary>
        /// The type attribute in the serializer's namespace (d1p1:type in the converters' project items).
        /// </summary>
        public const string TypeAttributeName = "type";

        /// <summary>
        /// The member's declaring type, as the core version converter reads it.
        /// </summary>
        public const string DeclaringTypeAttribute = "DeclaringType";

        public const string InstanceDescriptorParameterName = SerializerConstants.ParameterElementName;

        /// <summary>
        /// A value written through its type converter (primitive.value in the converters' project items).
        /// </summary>
        public const string ConverterAttributeName = SerializerConstants.PrimitiveValueAttributeName;

        public const string ObjectNodeEventsName = SerializerConstants.EventsElementName;
        public const string ObjectEventNoteName = SerializerConstants.EventElementName;
        public const string EventNameAttribue = SerializerConstants.NameAttributeName;
        public const string HandlerNameAttribute = SerializerConstants.EventHandlerAttributeName;

        /// <summary>
        /// The event elements under an object: events element, then event element.
        /// </summary>
        public const string ObjectNodeSinkEventsQuery = "{0}/{1}";

        /// <summary>
        /// A dictionary entry and its key and value, as the X2 name converter reads them.
        /// </summary>
        public const string DictionaryObjectName = "KeyValuePair";
        public const string DictionaryKeyName = "Key";
        public const string DictionaryValueName = "Value";

        /// <summary>
        /// A collection's Capacity property, which is read but not set.
        /// </summary>
        public const string CapacityAttributeName = "Capacity";

        /// <summary>
        /// No code in the repository shows these names: each holds its own name.
        /// </summary>
        public const string SerializerAttributeName = nameof(SerializerAttributeName);
        public const string DataItemAttributeName = nameof(DataItemAttributeName);
        public const string DataItemNameAttributeName = nameof(DataItemNameAttributeName);
    }
}
