using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.License
{
    /// <summary>
    /// The hardware ids of the panels of one panel type group.
    /// </summary>
    public interface IPanelHardwareIdList
    {
        List<int> IdList { get; set; }
    }
}
