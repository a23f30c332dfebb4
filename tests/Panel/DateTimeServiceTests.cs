using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Application;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DateTimeEdit;
using Peldevio.ApplicationFramework.Tools.TimeZoneRegionSettings;
using Tests.Extensions;
using Xunit;

namespace Tests.Panel
{
    /// <summary>
    /// The time zone set on the date/time service is kept in the runtime's settings file: the next start reads
    /// it back, gives its local time and shows it in the time zone and region dialog.
    /// </summary>
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class DateTimeServiceTests
    {
        private sealed class Host : ICoreApplication
        {
            public string BrandName => null;

            public string StartupPath => Path.GetDirectoryName(typeof(DateTimeServiceTests).Assembly.Location);

            public string HostingApplication => "Tests";

            public bool IsInSimulationMode => true;
        }

        private static readonly string[] Keys = { "TimeZone", "DaylightSaving", "RegionSettings" };

        [Fact]
        public void TheZoneSetIsKeptAndReadAgainAtTheNextStart()
        {
            var before = Keys.ToDictionary(k => k, k => ConfigurationHelper.GetConfigurationFromAppData().AppSettings.Settings[k]?.Value);
            // No language service of other tests: the dialog shows the runtime's own texts.
            var languages = ServiceContainerCF.Instance.GetService(typeof(IMultiLanguageServiceCF));
            ServiceContainerCF.Instance.RemoveService(typeof(IMultiLanguageServiceCF));
            try
            {
                SetKeys(Keys.ToDictionary(k => k, k => (string)null));
                IDateTimeEditService service = new DateTimeServiceCF();
                Assert.Null(service.TimeZoneOSId);

                // What the dialog's OK does with the zone the operator picked.
                service.TimeZoneOSId = "Asia/Tokyo";
                service.AdjustForDaylightSaving = false;
                service.SaveSettingsToFile();

                Assert.Equal("Asia/Tokyo", service.TimeZoneOSId);

                IDateTimeEditService next = new DateTimeServiceCF();
                Assert.Equal("Asia/Tokyo", next.TimeZoneOSId);
                var tokyo = DateTime.UtcNow.AddHours(9);
                Assert.InRange(next.LocalTime, tokyo.AddMinutes(-1), tokyo.AddMinutes(1));

                // The dialog offers the zones of the runtime's list and shows the service's zone.
                // Not disposed: disposing a dialog closes the panel's on-screen keyboard (a native process).
                var form = new TimeZoneRegionSelectionForm(
                    new LazyWrapper<ICoreApplication>(() => new Host()),
                    new LazyWrapper<ISystemSettingsService>(() => new ServiceDouble<ISystemSettingsService>().Service),
                    new LazyWrapper<IDateTimeEditService>(() => next),
                    new[] { CultureInfo.InvariantCulture });
                var zones = (ComboBox)form.Controls.Find("cb_timeZone", false).Single();
                Assert.Equal(16, zones.Items.Count);
                Assert.Equal("(UTC+09:00) Tokyo", zones.Text);
            }
            finally
            {
                if (languages != null)
                {
                    ServiceContainerCF.Instance.AddService(typeof(IMultiLanguageServiceCF), languages);
                }

                SetKeys(before);
            }
        }

        [Fact]
        public void DaylightSavingNeverSetStaysOnAtTheNextStart()
        {
            var before = Keys.ToDictionary(k => k, k => ConfigurationHelper.GetConfigurationFromAppData().AppSettings.Settings[k]?.Value);
            try
            {
                // What SaveSettingsToFile writes for a zone chosen without touching daylight saving, and an older file without the key.
                foreach (var saved in new[] { "", null })
                {
                    SetKeys(new System.Collections.Generic.Dictionary<string, string> { { "TimeZone", "Europe/Berlin" }, { "DaylightSaving", saved }, { "RegionSettings", null } });
                    IDateTimeEditService next = new DateTimeServiceCF();
                    Assert.True(next.AdjustForDaylightSaving);
                }

                SetKeys(new System.Collections.Generic.Dictionary<string, string> { { "TimeZone", "Europe/Berlin" }, { "DaylightSaving", false.ToString() } });
                Assert.False(((IDateTimeEditService)new DateTimeServiceCF()).AdjustForDaylightSaving);
            }
            finally
            {
                SetKeys(before);
            }
        }

        [Fact]
        public void ThePanelsDaylightSavingFlagReadsBackWhatWasSet()
        {
            // The panel keeps the flag in its registry; where the key is missing here it is made for the test and removed after.
            string[] path = { "System", @"System\GDI", @"System\GDI\SystemMetrics" };
            string created = path.FirstOrDefault(key => Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key) == null);
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(path[2]).Dispose();
            object old;
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path[2]))
            {
                old = key.GetValue("SPI_SETWINDOWSTIMEFLAG");
            }

            try
            {
                IDateTimeEditService service = new DateTimeEditServiceCE6();
                service.AdjustForDaylightSaving = true;
                Assert.True(service.AdjustForDaylightSaving);
                service.AdjustForDaylightSaving = false;
                Assert.False(service.AdjustForDaylightSaving);
            }
            finally
            {
                if (created != null)
                {
                    Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(created);
                }
                else
                {
                    using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path[2], true))
                    {
                        if (old == null)
                        {
                            key.DeleteValue("SPI_SETWINDOWSTIMEFLAG", false);
                        }
                        else
                        {
                            key.SetValue("SPI_SETWINDOWSTIMEFLAG", old);
                        }
                    }
                }
            }
        }

        [Fact]
        public void TheTimeTagsUpdateThatEndsAfterTheToolStoppedLeavesItStopped()
        {
            var tool = new Peldevio.ApplicationFramework.Tools.TimeInformation.TimeInformationToolCF(
                new LazyWrapper<IDateTimeEditService>(() => new ServiceDouble<IDateTimeEditService>().Service));
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            tool.GetType().GetField("systemTagServiceCF", flags).SetValue(tool, new ServiceDouble<ISystemTagServiceCF>().Service);
            ((Core.Api.Lifecycle.IStoppable)tool).Stop();

            // The timer's update that was under way when the tool stopped: it ends without re-arming the timer.
            tool.GetType().GetMethod("UpdateTimeTags", flags).Invoke(tool, new object[] { null });
        }

        private static void SetKeys(System.Collections.Generic.IDictionary<string, string> values)
        {
            var configuration = ConfigurationHelper.GetConfigurationFromAppData();
            foreach (var value in values)
            {
                configuration.AppSettings.Settings.Remove(value.Key);
                if (value.Value != null)
                {
                    configuration.AppSettings.Settings.Add(value.Key, value.Value);
                }
            }

            configuration.Save(System.Configuration.ConfigurationSaveMode.Full);
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
