using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Controls.Features
{
    /// <summary>
    /// Switch for the vNext system tab; the date/time, FTP and VNC designers check it.
    /// </summary>
    public class SystemTabVNextFeature : Feature
    {
        public SystemTabVNextFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
