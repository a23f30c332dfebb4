namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Serialization.Converters;

    /// <summary>
    /// The OPC UA driver files of a project, for the browse-name addressing detector.
    /// </summary>
    internal abstract partial class UnsupportedFeatureOPCUA_Base
    {
        private const string DataSourceContainerTypeName = "DataSourceContainer";
        private const string DataSourceTypeAttributeName = "DataSourceType";
        private const string SiteNameAttributeName = "Site.Name";
        private const string DriverAttributeName = "Driver";
        private const string FactoryTalk = "FactoryTalk";

        /// <summary>
        /// A project is investigated when it has a folder on disk.
        /// </summary>
        protected static bool ShouldInvestigateProject(IProjectDocument document, out string projectFolder)
        {
            return FindProjectDirectory(document, out projectFolder);
        }

        /// <summary>
        /// The names of the project's controllers whose data source is OPC UA.
        /// </summary>
        protected static IEnumerable<string> GetAllOpcUADriverNames(IProjectDocument document)
        {
            var opcUa = DataSourceType.DataSourceOpcUaExternal.ToString();
            return XmlTraverserHelper.ApplyForAllDescendant(document.Document, DataSourceContainerTypeName)
                .Where(x => (string)x.Attributes().FirstOrDefault(a => a.Name.LocalName.Equals(DataSourceTypeAttributeName, StringComparison.OrdinalIgnoreCase)) == opcUa)
                .Select(x => (string)x.Attribute(SiteNameAttributeName))
                .Where(x => !string.IsNullOrEmpty(x))
                .Distinct();
        }

        /// <summary>
        /// Loads the driver's file: the file of the project folder named after the controller (any
        /// extension). None, or one that does not load, gives false.
        /// </summary>
        protected static bool TryGetOpcUaDriverDocument(string projectFolder, string driverProjectName, out XDocument driverDocument)
        {
            driverDocument = null;
            if (!Directory.Exists(projectFolder))
                return false;

            foreach (var file in Directory.GetFiles(projectFolder, driverProjectName + ".*"))
            {
                if (TryLoadCodeSysProject(projectFolder, Path.GetFileName(file), out driverDocument))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A driver file is a FactoryTalk driver when a Driver attribute names it.
        /// </summary>
        protected static bool IsFactoryTalkDriver(XDocument driverDocument)
        {
            return driverDocument.Descendants().Attributes(DriverAttributeName)
                .Any(a => a.Value.IndexOf(FactoryTalk, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
