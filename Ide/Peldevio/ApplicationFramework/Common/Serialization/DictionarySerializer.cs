using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    public class DictionarySerializer<TKey, TValue>
    {
       /// <summary>
       /// One serializer per closed generic type is built once and reused, because XmlSerializer
       /// creation is expensive. The root element is named after the project namespace constant.
       /// </summary>
       private static readonly XmlSerializer s_SerializerForArray = new XmlSerializer(typeof(Item[]),
           new XmlRootAttribute(ApplicationVariables.PROJECT_NAMESPACE));

        /// <summary>
        /// The wrapper dictionary is deserialized into.
        /// </summary>
        [XmlType(TypeName = "Item")]
        public class Item
        {
            /// <summary>
            /// Key and value are written as XML attributes, so TKey and TValue must be simple types
            /// that XmlSerializer can write as attribute text.
            /// </summary>
            [XmlAttribute("key")] public TKey Key;
            [XmlAttribute("value")] public TValue Value;
        }

        /// <summary>
        /// Gets the KeyValuePairs from the file path given and converts them to a dictionary                  
        /// </summary>
        /// <param name="filename">filename to be deserialized</param>
        /// <returns>dictionary containing deserialized values passed in from the filepath</returns>
        public Dictionary<TKey, TValue> Deserialize(string filename)
        {
            {
                // FileMode.Open throws if the file does not exist. No empty dictionary is
                // substituted.
                using (var fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                using (var xmlTextReader = XmlReader.Create(fileStream))
                {
                    // ToDictionary throws on a duplicate key in the file and on a null key. An
                    // empty array gives an empty dictionary.
                    var items = (Item[]) s_SerializerForArray.Deserialize(xmlTextReader);
                    // ReSharper disable AssignNullToNotNullAttribute
                    return items.ToDictionary(item => item.Key, item => item.Value);
                    // ReSharper restore AssignNullToNotNullAttribute
                }
            }
        }

    /// <summary>
    /// Serializes a Dictionary to the file specified.
    /// </summary>
        public void Serialize(string filename, Dictionary<TKey, TValue> dictionary)
        {
            // StreamWriter creates the file or overwrites it completely, so entries not in the
            // dictionary are lost.
            using (var writer = new StreamWriter(filename))
            {
                s_SerializerForArray.Serialize(writer, dictionary.Select(kvp => new Item { Key = kvp.Key, Value = kvp.Value }).ToArray());
            }
        }

    }
}
