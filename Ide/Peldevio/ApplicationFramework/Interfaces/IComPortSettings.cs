/*
 * Tells whether port settings are configurable or disabled, and lists the available port modes.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IComPortSettings
    {
        bool Configurable { get; }
        IList<IComPortMode> PortModes { get; }
        bool Disabled { get; set; }
    }
}
