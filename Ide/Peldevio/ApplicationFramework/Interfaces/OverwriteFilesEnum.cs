/*
 * Overwrite choice whose XmlEnum attributes serialize each member under its own name.
 */
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum OverwriteFilesEnum
    {
        [XmlEnum(Name = "Select")]
        Select,
        [XmlEnum(Name = "None")]
        None,
        [XmlEnum(Name = "All")]
        All
    }
}
