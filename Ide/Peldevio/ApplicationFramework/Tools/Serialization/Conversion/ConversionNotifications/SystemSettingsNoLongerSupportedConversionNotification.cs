/*
 * Supplies a conversion notification with a fixed title and two message lines, all read from the
 * IDE text resources.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.ConversionNotifications
{
    class SystemSettingsNoLongerSupportedConversionNotification : IConversionNotification
    {
        public SystemSettingsNoLongerSupportedConversionNotification()
        {
            // Nothing in this class changes IsVisible again, so every instance stays visible.
            IsVisible = true;
        }

        /// <summary>
        /// A new array is built on each read, so every caller gets its own list.
        /// </summary>
        public IReadOnlyList<string> Notifications => new[]
        {
            TextsIde.SystemSettingsNoLongerSupported_OS3,
            TextsIde.SystemSettingsNoLongerSupported_Sensitive,
        };

        public string Title => TextsIde.SystemSettingsNoLongerSupported;

        public bool IsVisible { get; private set; }
    }
}
