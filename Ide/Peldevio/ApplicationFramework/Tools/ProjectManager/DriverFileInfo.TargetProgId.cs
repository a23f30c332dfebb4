using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    internal partial class DriverFileInfo
    {
        /// <summary>
        /// The ProgId the driver file's controller targets: its driver initialization string
        /// (the attribute the driver model converter reads the ProgId from). Null when the file
        /// did not load.
        /// </summary>
        public string TargetProgId
        {
            get { return GetAttributes(DriverInitializationStringAttributeName)?.FirstOrDefault()?.Value; }
        }
    }
}
