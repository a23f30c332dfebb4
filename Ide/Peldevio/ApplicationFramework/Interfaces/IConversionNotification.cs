using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract SystemSettingsNoLongerSupportedConversionNotification and AlarmDistributionFeaturesNoLongerSupportedConversionNotification and UnsupportedFeatureConversionNotification implement; the members its callers use.
    /// </summary>
    public interface IConversionNotification
    {
        IReadOnlyList<string> Notifications { get; }
        string Title { get; }
        bool IsVisible { get; }
    }
}
