using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    /// <summary>
    /// Element and attribute names of the files the object serializer writes and reads. ObjectSerializer reads
    /// its files back through its base ObjectSerializerCF, so the names are the ones that base reads (root "o",
    /// "type" and "objectType" without a namespace, "value", "k"/"v"); others come from SerializerConstants;
    /// where no code shows a name, the member's own name stands for it.
    /// </summary>
    public static class SerializedObjectNodes
    {
        public const string NodeRootName = "o";
        public const string ObjectNodeName = SerializerConstants.ObjectElementName;
        /// <summary>
        /// ObjectSerializerCF reads the type attribute without a namespace.
        /// </summary>
        public const string ObjectSerializerNamespaceUri = "";
        /// <summary>
        /// The site name, which ObjectSerializerCF hands to CreateInstance.
        /// </summary>
        public const string NameAttributeName = "objectType";

        public const string TypeAttributeName = "type";

        /// <summary>
        /// The member's declaring type, as the core version converter reads it.
        /// </summary>
        public const string DeclaringTypeAttribute = "DeclaringType";

        public const string InstanceDescriptorParameterName = SerializerConstants.ParameterElementName;

        /// <summary>
        /// A value written through its type converter, read back by ObjectSerializerCF as the primitive value.
        /// </summary>
        public const string ConverterAttributeName = "value";

        public const string ObjectNodeEventsName = SerializerConstants.EventsElementName;
        public const string ObjectEventNoteName = SerializerConstants.EventElementName;
        public const string EventNameAttribue = SerializerConstants.NameAttributeName;
        public const string HandlerNameAttribute = SerializerConstants.EventHandlerAttributeName;

        /// <summary>
        /// The event elements under an object: events element, then event element.
        /// </summary>
        public const string ObjectNodeSinkEventsQuery = "{0}/{1}";

        /// <summary>
        /// A dictionary entry (the X2 name converter's name) and its key and value, as ObjectSerializerCF reads them.
        /// </summary>
        public const string DictionaryObjectName = "KeyValuePair";
        public const string DictionaryKeyName = "k";
        public const string DictionaryValueName = "v";

        /// <summary>
        /// A collection's Capacity property, which is read but not set.
        /// </summary>
        public const string CapacityAttributeName = "Capacity";

        /// <summary>
        /// No code in the repository shows these names: each holds its own name.
        /// </summary>
        public const string SerializerAttributeName = nameof(SerializerAttributeName);

        /// <summary>
        /// An instance descriptor's data item argument, read back under the type attribute.
        /// </summary>
        public const string DataItemAttributeName = TypeAttributeName;
        public const string DataItemNameAttributeName = nameof(DataItemNameAttributeName);
    }
}
