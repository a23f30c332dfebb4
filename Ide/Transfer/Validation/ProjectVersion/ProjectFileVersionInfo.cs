/*
 * Records a project file's name, modification time and size as XML attributes, with the equality
 * ProjectVersionInfo uses to diff file lists.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace Transfer.Validation.ProjectVersion
{
    [XmlType("ProjectFile")]
    [DebuggerDisplay("ProjectFileVersionInfo: {Name}, Modified: {ModifiedDate}, Length: {Length}")]
    public sealed class ProjectFileVersionInfo
    {
        [XmlAttribute] public string Name { get; set; }

        [XmlAttribute] public System.DateTime ModifiedDate { get; set; }
        
        [XmlAttribute] public long Length { get; set; }

        public override bool Equals(object obj)
        {
            var item = obj as ProjectFileVersionInfo;
            if (item != null)
            {
                // Name ignores case under the current culture; DateTime == compares ticks only,
                // not Kind.
                return (string.Compare(Name, item.Name, true) == 0)
                    && ModifiedDate == item.ModifiedDate
                    && Length == item.Length;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Lowercasing gives case-variant names one hash, as Equals requires; a null Name
            // throws.
            return Name.ToLower().GetHashCode();
        }
    }
}
