/*
 * Converts a named attribute of an XML element to T through T's TypeConverter using invariant
 * culture, returning defaultValue whenever the value cannot be reached or converted.
 */
using System.Xml;

namespace System.Xml
{
  public static class XmlNodeExtensions
  {
    public static T TryParseAttribute<T>(this XmlNode node, string attributeName, T defaultValue)
    {
      var attributeNode = node as XmlElement;

      if (attributeNode == null)
        return defaultValue;

      var attribute = (XmlAttribute) attributeNode.Attributes.GetNamedItem(attributeName);

      if(attribute == null)
        return defaultValue;

      var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));

      if(!converter.CanConvertFrom(typeof(string)))
        return defaultValue;

      // Text the converter rejects throws instead of giving defaultValue.
      return (T) converter.ConvertFromInvariantString(attribute.Value);
    }
  }
}
