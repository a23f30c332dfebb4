namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    using System.Xml.Serialization;

    using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

    /// <summary>
    /// The metadata of the legacy items a screen holds: each detail is a kind of legacy element and
    /// the names of the screen's elements of that kind. Stored under its own XML type, beside the
    /// designer project item metadata.
    /// </summary>
    [XmlType("LegacyItemMetadata")]
    public class LegacyItemMetadata : DesignerProjectItemMetadata
    {
    }
}
