using System;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Transfer.VersionComparer.ProjectVersionTool
{
    /// <summary>
    /// Class containing the PRoject file version information.
    /// </summary>
    [XmlType(TypeName = "ProjectFile")]
    [System.Diagnostics.DebuggerDisplay("ProjectFileVersionInfo: {Name}, Modified: {ModifiedDate}, Length: {Length}")]
    public class ProjectFileVersionInfo
    {
        /// <summary>
        /// Gets or sets the name of the project file.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the date when the project file was last modified.
        /// </summary>
        [XmlAttribute]
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the length of the project file.
        /// </summary>
        [XmlAttribute]
        public long Length { get; set; }

        /// <summary>
        /// Determines if obj is equal to the current instance.
        /// </summary>
        /// <param name="obj">Instance of ProjectFileVersionInfo used for comparison.</param>
        /// <returns>True if Object is ProjectFileVersionInfo and is same as this instance.</returns>
        public override bool Equals(object obj)
        {
            // Two file entries are equal only when name, modified date and length all agree.
            if (obj is ProjectFileVersionInfo)
            {
                ProjectFileVersionInfo pfi = (ProjectFileVersionInfo)obj;
                // Name comparison ignores case, so file names differing only in case are treated
                // as the same file.
                if (string.Compare(Name, pfi.Name, true) != 0)
                {
                    return false;
                }
                if (ModifiedDate != pfi.ModifiedDate)
                {
                    return false;
                }
                if (Length != pfi.Length)
                {
                    return false;
                }

                return true;
            }

            // Any other type falls back to reference equality.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns the HashCode for this instance.
        /// </summary>
        /// <returns>The hashcode.</returns>
        public override int GetHashCode()
        {
            // Lowercased, so entries that are equal under the case-insensitive name test hash
            // alike. Name must be non-null.
            return this.Name.ToLower().GetHashCode();
        }
    }
}
