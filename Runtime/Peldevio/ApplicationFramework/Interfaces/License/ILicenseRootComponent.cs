using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.License
{
    /// <summary>
    /// The licence settings of a project: the panel it is built for, the OEM it belongs to and
    /// the tag limit it may extend to.
    /// </summary>
    public interface ILicenseRootComponent
    {
        int ExtendedTagLimit { get; set; }

        string ProjectPanelName { get; set; }

        PanelTypeGroup ProjectPanelTypeGroup { get; set; }

        int OemId { get; set; }

        Dictionary<PanelTypeGroup, IPanelHardwareIdList> PanelHardwareIDs { get; set; }

        /// <summary>
        /// The panel type group that the hardware id belongs to.
        /// </summary>
        PanelTypeGroup GetPanelTypeGroup(int hardwareID);

        string ProductFamilyRegistryPath { get; set; }
    }
}
