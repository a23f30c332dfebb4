using System;

namespace Peldevio.ApplicationFramework.Interfaces.License
{
    /// <summary>
    /// The licence service of the IDE: tells its listeners when the licence settings change.
    /// </summary>
    public interface ILicenseServiceIDE : ILicenseService
    {
        event EventHandler SettingsChanged;

        void FireSettingsChanged();
    }
}
