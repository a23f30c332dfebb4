using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
    /// <summary>
    /// Cross reference item for alias data items
    /// </summary>
    [XmlTypeAttribute("AliasReference")]
    public class AliasDataItemReferenceItem : Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem, IAliasDataItemReferenceItem
    { 
    }
}
