using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorClient
{
    /// <summary>
    /// DataContract serializer
    /// </summary>
    public sealed class XmlSerializerWrapper : XmlObjectSerializer
    {
        /// <summary>
        /// This field is not readonly because ReadObject replaces it to match incoming messages.
        /// </summary>
        private XmlSerializer _serializer;
        private string _defaultNameSpace;
        private readonly Type _objectType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">type to be serialized</param>
        public XmlSerializerWrapper(Type type)
            : this(type, null, null)
        {

        }


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="objectType">type to be serialized</param>
        public XmlSerializerWrapper(Type objectType, string objectName, string defaultNameSpace)
        {
            _objectType = objectType;
            _defaultNameSpace = defaultNameSpace;
            // An empty namespace is treated the same as none.
            if (string.IsNullOrEmpty(defaultNameSpace))
                _serializer = new XmlSerializer(objectType);
            else
            {
                _serializer = new XmlSerializer(objectType, _defaultNameSpace);
            }
        }

        /// <summary>
        /// This method is not supported by XML serializer
        /// </summary>
        public override bool IsStartObject(System.Xml.XmlDictionaryReader reader)
        {
            // Only WriteObject and the single-argument ReadObject are usable. Partial operations
            // always throw.
            throw new NotImplementedException();
        }


        /// <summary>
        /// This method is not supported by XML serializer
        /// </summary>
        public override object ReadObject(XmlDictionaryReader reader, bool verifyObjectName)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// This method is not supported by XML serializer
        /// </summary>
        public override void WriteEndObject(XmlDictionaryWriter writer)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// This method is not supported by XML serializer
        /// </summary>
        public override void WriteObjectContent(XmlDictionaryWriter writer, object graph)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// This method is not supported by XML serializer
        /// </summary>
        public override void WriteStartObject(XmlDictionaryWriter writer, object graph)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Method to Write Object
        /// </summary>
        public override void WriteObject(XmlDictionaryWriter writer, object graph)
        {
            _serializer.Serialize(writer, graph);
        }

        /// <summary>
        /// Read Object from type
        /// </summary>
        public override object ReadObject(System.Xml.XmlDictionaryReader reader)
        {
            string objectName = ReadObjectName(reader);

            // The comparison is ordinal-aware of null. A null namespace from construction compares
            // unequal to the empty string, so the first read of an element with no namespace
            // rebuilds the serializer once. After that, it stores an empty string.
            if (string.Compare(_defaultNameSpace, objectName) != 0)
            {
                // The serializer is swapped per namespace, and only the last one is kept.
                // Alternating namespaces therefore rebuild it on every read. Reads on one instance
                // must not overlap, since this field and the next change together.
                _serializer = new XmlSerializer(_objectType, objectName);
                _defaultNameSpace = objectName;
            }

            return _serializer.Deserialize(reader);
        }

        private string ReadObjectName(System.Xml.XmlDictionaryReader reader)
        {
            // The reader must already sit on the root element, because its namespace picks the
            // serializer before anything is consumed. A missing namespace is mapped to an empty
            // string.
            if (string.IsNullOrEmpty(reader.NamespaceURI))
                return string.Empty;
            else
                return reader.NamespaceURI;
        }
    }
}
