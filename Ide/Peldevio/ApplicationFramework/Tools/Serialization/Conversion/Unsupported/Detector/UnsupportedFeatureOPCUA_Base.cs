namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    using System;
    using System.IO;
    using System.Xml.Linq;

    internal abstract partial class UnsupportedFeatureOPCUA_Base
    {
        /// <summary>
        /// Loads the linked OPC UA project a project's active file item names (its Link, relative to
        /// the project folder or rooted). A link that is missing or does not load gives false, so the
        /// detectors skip it.
        /// </summary>
        protected static bool TryLoadCodeSysProject(string projectDirectory, string link, out XDocument opcProject)
        {
            opcProject = null;
            var path = Path.Combine(projectDirectory, link);
            if (!File.Exists(path))
            {
                return false;
            }

            try
            {
                opcProject = XDocument.Load(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
