/*
 * Rewrites a project XML document so that the configuration element's TimeZoneId attribute holds a
 * numeric id looked up from its TimeZoneDisplayName attribute. ConvertProject hands the document
 * to UpdateTimeZoneIdAsPxDefined. That method walks from PeldevioItem to Object, stores the target
 * platform and version attributes in fields, makes sure a TimeZoneId attribute exists, and writes
 * the looked-up id into it. The lookup parses one of three resource tables chosen from those
 * stored fields, so the fields must be set before FindTimeZoneIdOnArmvm runs. Documents missing
 * the root, the Object element or the display name attribute are left untouched and reported as
 * not converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.ProjectTimeZoneId;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.20.10063")]
    public class ProjectTimeZoneIdConverter : XmlConverter
    {
        #region constant

        private const string ProjectNode = "PeldevioItem";
        private const string ProjectConfigurationNode = "Object";

        private const string TimeZoneIdAttributeName = "TimeZoneId";
        private const string TimeZoneDisplayNameAttributeName = "TimeZoneDisplayName";
        private const string TargetPlatformAttributeName = "CurrentTargetPlatform";
        private const string TargetPlatformVersionAttributeName = "CurrentTargetPlatformVersion";

        /// <summary>
        /// Written when the display name is empty or when the matching table entry has no
        /// TimeZoneId; it is also the starting value of a newly created TimeZoneId attribute.
        /// </summary>
        private const int ARM32_UNKNOWN_ID = -1;
        /// <summary>
        /// Written when a non-empty display name matches no entry in the chosen table.
        /// </summary>
        private const int ARMVM_UNKNOWN_ID = -2;

        #endregion

        #region field

        /// <summary>
        /// Set for each converted document by UpdateTimeZoneIdAsPxDefined and read when the table
        /// is chosen; null when the attribute is absent, which makes the platform checks false.
        /// </summary>
        private XAttribute targetPlatformAttribute;
        private XAttribute targetPlatformVersionAttribute;

        #endregion

        #region method

        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            return UpdateTimeZoneIdAsPxDefined(document);
        }

        /// <summary>
        /// Picks the time zone table. ARM32 always uses aawa, whatever the platform version.
        /// Otherwise a version value of "PELDEVIO" selects aawc, and anything else selects aawb.
        /// </summary>
        private string TimeZonesDefinition
        {
            get
            {
                if (IsArm32Platform)
                {
                    return TimeZonesResources.aawa;
                }

                // For example, version "PELDEVIO" on a non-ARM32 platform gives aawc, while a
                // missing version attribute gives aawb.
                return IsPeldevioPlatformVersion ? TimeZonesResources.aawc : TimeZonesResources.aawb;
            }
        }

        private bool IsArm32Platform => targetPlatformAttribute?.Value == "ARM32";

        private bool IsPeldevioPlatformVersion => targetPlatformVersionAttribute?.Value == "PELDEVIO";

        private bool UpdateTimeZoneIdAsPxDefined(XDocument document)
        {
            var rootNode = document.Element(ProjectNode);

            if (rootNode == null)
            {
                return false;
            }

            var moduleConfigurationNode = rootNode.Element(ProjectConfigurationNode);

            if (moduleConfigurationNode == null)
            {
                return false;
            }

            var timeZoneIdAttribute = moduleConfigurationNode.Attribute(TimeZoneDisplayNameAttributeName);

            if (timeZoneIdAttribute == null)
            {
                return false;
            }

            // Both attributes must be read before the lookup below, because GetAllTimeZones picks
            // its table from these fields.
            targetPlatformAttribute = moduleConfigurationNode.Attribute("CurrentTargetPlatform");
            targetPlatformVersionAttribute = moduleConfigurationNode.Attribute(TargetPlatformVersionAttributeName);

            var arm32TimeZoneId = GetOrCreateTimeZoneIdAttribute(moduleConfigurationNode);
            var armvmTimeZoneId = FindTimeZoneIdOnArmvm(timeZoneIdAttribute.Value);

            // Overwrites any existing TimeZoneId; a display name matching an entry with TimeZoneId
            // "12" stores "12", and an unmatched name stores "-2".
            arm32TimeZoneId.Value = armvmTimeZoneId.ToString();

            return true;
        }

        private static XAttribute GetOrCreateTimeZoneIdAttribute(XElement node)
        {
            var timeZoneIdAttribute = node.Attribute(TimeZoneIdAttributeName);

            if (timeZoneIdAttribute != null)
            {
                return node.Attribute(TimeZoneIdAttributeName);
            }

            // The new attribute starts at -1, but the caller overwrites it straight away with the
            // looked-up id.
            timeZoneIdAttribute = new XAttribute(TimeZoneIdAttributeName, ARM32_UNKNOWN_ID);

            node.Add(timeZoneIdAttribute);

            return timeZoneIdAttribute;
        }

        private int FindTimeZoneIdOnArmvm(string timeZoneDisplayName)
        {
            if (string.IsNullOrEmpty(timeZoneDisplayName))
            {
                return ARM32_UNKNOWN_ID;
            }

            // string.Equals is ordinal and case-sensitive, and if the table repeats a display
            // name, the first entry wins.
            var targetTimeZone = GetAllTimeZones()
                .FirstOrDefault(timezone => timezone.DisplayName.Equals(timeZoneDisplayName));

            return targetTimeZone?.TimeZoneId ?? ARMVM_UNKNOWN_ID;
        }

        private IEnumerable<TimeZoneSetting> GetAllTimeZones()
        {
            // The resource string is parsed again on every call, and only direct TimeZone children
            // of its root are read.
            var timeZoneNodes = XElement.Parse(TimeZonesDefinition).Elements("TimeZone");

            return timeZoneNodes.Select(n => new TimeZoneSetting
                                             {
                                                 DisplayName = n.Attribute("DisplayName").Value,
                                                 TimeZoneId = n.Attribute("TimeZoneId") != null ?
                                                     Convert.ToInt32(n.Attribute("TimeZoneId").Value) :
                                                     ARM32_UNKNOWN_ID
                                             })
                .ToList();
        }

        #endregion

        /// <summary>
        /// Holds one parsed table entry, its display name and numeric id, for the search in
        /// FindTimeZoneIdOnArmvm.
        /// </summary>
        internal class TimeZoneSetting
        {
            private int timeZoneId;
            private string displayName;

            public int TimeZoneId
            {
                get { return timeZoneId; }
                set { timeZoneId = value; }
            }

            public string DisplayName
            {
                get { return displayName; }
                set { displayName = value; }
            }
        }
    }
}
