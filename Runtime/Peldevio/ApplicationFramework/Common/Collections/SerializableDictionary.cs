/*
 * Dictionary that writes and reads itself as XML through IXmlSerializable. WriteXml puts Name as
 * an attribute on the element its caller has opened, then writes one KeyValuePair element per
 * entry. Each pair has a Key child and a Value child, which hold XmlSerializer output for TKey and
 * TValue. ReadXml reverses this: it reads Name, then reads pairs while the reader sits on an
 * element. It adds each pair with Dictionary.Add, so a repeated key throws ArgumentException.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    [XmlRoot("SerializableDictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
        , IXmlSerializable
    {
        #region Fields

        private const string NameAttributeName = "Name";
        private const string KeyValuePairElementName = "KeyValuePair";
        private const string KeyElementName = "Key";
        private const string ValueElementName = "Value";

        private string mName;

        #endregion

        #region Properties

        [XmlAttribute]
        public string Name 
        {
            get { return mName; }
            set { mName = value; }
        }

        #endregion

        #region IXmlSerializable Methods

        public XmlSchema GetSchema()
        {
            // No schema is given, which is the usual answer for IXmlSerializable.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // This must be captured before Read moves past the start tag, because an empty element
            // has no end tag to consume.
            bool wasEmpty = reader.IsEmptyElement;

            // Check for empty tag
            if (!wasEmpty)
                Name = reader.GetAttribute("Name");

            reader.Read();

            if (wasEmpty)
                return;

            // After each pair, MoveToContent skips whitespace, so the loop ends on the next
            // non-element node, such as the enclosing end tag.
            while (reader.NodeType == XmlNodeType.Element)
            {
                reader.ReadStartElement("KeyValuePair");

                reader.ReadStartElement("Key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("Value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                Add(key, value);
                // Closes the KeyValuePair element after both of its children are read.
                reader.ReadEndElement();

                // Move to content for next key/value pair
                reader.MoveToContent();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // No wrapper element is written here; the caller's element receives the attribute and
            // children.
            writer.WriteAttributeString("Name", Name);
            foreach (TKey key in Keys)
            {
                writer.WriteStartElement("KeyValuePair");

                writer.WriteStartElement("Key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                TValue value = this[key];
                writer.WriteStartElement("Value");
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
