/*
 * Maps the root Project XML element to a schema version, a project Guid and a file list, with
 * string proxy properties carrying the Version and Guid through XmlSerializer. Two instances are
 * equal when schema version and Guid match and neither file list holds an entry the other lacks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;

namespace Transfer.Validation.ProjectVersion
{
    [XmlRoot("Project", Namespace = "")]
    [DebuggerDisplay("ProjectVersionInfo: {SchemaVersion}, ProjectGuid: {ProjectGuid}")]
    public sealed class ProjectVersionInfo
    {
        private List<ProjectFileVersionInfo> _projectFileVersionInfos;

        public ProjectVersionInfo()
        {
            _projectFileVersionInfos = new List<ProjectFileVersionInfo>();
        }

        [XmlAttribute("SchemaVersion")]
        public string SchemaVersionAsString
        {
            // Throws if SchemaVersion is null, so set it before serializing; the setter throws on
            // malformed version text.
            get => this.SchemaVersion.ToString();
            set => this.SchemaVersion = new Version(value);
        }

        [XmlIgnore]
        public Version SchemaVersion { get; set; }

        [XmlElement("Guid")]
        public string ProjectGuidAsString
        {
            get => this.ProjectGuid.ToString();
            set => this.ProjectGuid = new Guid(value);
        }

        [XmlIgnore]
        public Guid ProjectGuid { get; set; }

        /// <summary>
        /// Getter-only: XmlSerializer adds deserialized entries to the list created in the
        /// constructor.
        /// </summary>
        public List<ProjectFileVersionInfo> ProjectFiles => _projectFileVersionInfos;

        public override bool Equals(object obj)
        {
            var item = obj as ProjectVersionInfo;
            if (item != null)
            {
                if(SchemaVersion != item.SchemaVersion)
                    return false;

                if(ProjectGuid != item.ProjectGuid)
                    return false;

                return !GetSymmetricDifference(_projectFileVersionInfos, item.ProjectFiles).Any();
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return ProjectGuidAsString.GetHashCode();
        }

        public static IEnumerable<ProjectFileVersionInfo> GetSymmetricDifference(
            IEnumerable<ProjectFileVersionInfo> values,
            IEnumerable<ProjectFileVersionInfo> comparisonValues)
        {
            // Except returns distinct items by ProjectFileVersionInfo equality, so duplicate
            // counts are ignored; e.g. {f1,f2} against {f2,f3} yields f1 then f3.
            var myValues = values.Except(comparisonValues);
            var comparisonMyVals = comparisonValues.Except(values);
            var concatenate = myValues.Concat(comparisonMyVals);

            return concatenate;
        }
    }
}
