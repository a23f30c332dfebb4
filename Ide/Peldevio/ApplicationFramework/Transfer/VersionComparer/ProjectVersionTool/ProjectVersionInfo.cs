using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Transfer.VersionComparer.ProjectVersionTool
{
    /// <summary>
    /// Class for containing all the required information about a project.
    /// </summary>
    [XmlRoot("Project", Namespace = "")]
    [System.Diagnostics.DebuggerDisplay("ProjectVersionInfo: {SchemaVersion}, ProjectGuid: {ProjectGuid}")]
    public class ProjectVersionInfo
    {        
        /// <summary>
        /// Gets or sets the version of the project schema.
        /// </summary>
        [XmlAttribute("SchemaVersion")]
        public string SchemaVersionAsString
        {
            get
            {
                // Written as the dotted text of the version. SchemaVersion must be set before
                // serializing.
                return this.SchemaVersion.ToString();
            }
            set
            {
                // Throws on text that is not a valid version, which makes loading the XML fail.
                this.SchemaVersion = new Version(value);
            }
        }

        [XmlIgnore]
        public Version SchemaVersion { get; set; }

        /// <summary>
        /// Gets or sets the current revision of the project.
        /// </summary>
        [XmlAttribute("ProjectRevision")]
        public int ProjectRevision { get; set; }

        /// <summary>
        /// Gets or sets the unique ID of the project.
        /// </summary>
        [XmlElement("Guid")]
        public string ProjectGuidAsString
        {
            get
            {
                // Written in the default Guid text format, with hyphens and no braces.
                return this.ProjectGuid.ToString();
            }
            set
            {
                // Throws on text that is not a valid Guid.
                this.ProjectGuid = new Guid(value);
            }
        }

        [XmlIgnore]
        public Guid ProjectGuid { get; set; }

        /// <summary>
        /// Gets the list of files in the Project.
        /// </summary>
        public List<ProjectFileVersionInfo> ProjectFiles { get { return m_ProjectFiles; } }

        /// <summary>
        /// Created once in the constructor and exposed without a setter. The serializer fills the
        /// existing list when reading.
        /// </summary>
        List<ProjectFileVersionInfo> m_ProjectFiles;

        /// <summary>
        /// Initializes a new instance of ProjectVersionInfo.
        /// </summary>
        public ProjectVersionInfo()
        {
            m_ProjectFiles = new List<ProjectFileVersionInfo>();
        }


        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj is ProjectVersionInfo)
            {
                ProjectVersionInfo pvi = (ProjectVersionInfo)obj;
                // Schema version and project Guid must both match before the file lists are
                // compared. ProjectRevision is not compared.
                if (this.SchemaVersion != pvi.SchemaVersion)
                {
                    return false;
                }
                if (this.ProjectGuid != pvi.ProjectGuid)
                {
                    return false;
                }

                // The file lists must contain the same entries, compared by file equality.
                if (this.ProjectFiles.SymmetricDifference(pvi.ProjectFiles).Any())
                {
                    return false;
                }

                return true;
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. GetHashCode is suitable for use in hashing algorithms and data structures such as hash table. 
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            // Based only on the Guid, which matches the Guid check in Equals.
            return this.ProjectGuidAsString.GetHashCode();
        }
    }
}
