using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Constants;

/// <summary>
/// The XML namespace the project's serializer writes its own attributes in (SerializerConstants,
/// the namespace the serializer's converters read them under).
/// </summary>
internal static class XmlNamespaces
{
    public static readonly XNamespace Peldevio = SerializerConstants.SerializerNamespace;
}
