/*
 * Feature marker for the action that shows backlight settings, passing a fixed false and the
 * caller's isEnabled flag to the Feature base.
 */
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces.Features;

namespace Peldevio.ApplicationFramework.Tools.Backlight.Features
{
    public class ShowBacklightSettingsActionFeature : Feature, IShowBacklightSettingsActionFeature
    {
        public ShowBacklightSettingsActionFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
