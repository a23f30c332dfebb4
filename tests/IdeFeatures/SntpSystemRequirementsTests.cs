using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The system requirements page loads the project's requirements into one list (SettingsViewModelAppender)
    /// and saves that list back (ProjectSystemRequirementsGenerator). The page's SNTP section and the page's save share one requirement list:
    /// what the section edits (switched on, server, interval) is what the generator writes into the
    /// project's system requirements.
    /// </summary>
    public sealed class SntpSystemRequirementsTests
    {
        private const string Ns = "Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements.";

        [Fact]
        public void SntpSectionEditsAreWhatThePageSaves()
        {
            var ide = typeof(ISystemRequirements).Assembly;
            var requirementType = ide.GetType(Ns + "SystemRequirement", true);
            var requirements = (IList)Activator.CreateInstance(typeof(ObservableCollection<>).MakeGenericType(requirementType));
            var section = Activator.CreateInstance(ide.GetType(Ns + "SntpControlViewModel", true), requirements);

            Set(section, "SectionIncluded", true);
            Set(section, "SntpActivate", true);
            Set(section, "SntpServerAddress", "time.test");
            Set(section, "SntpUpdateInterval", "30");

            var generator = ide.GetType(Ns + "ProjectSystemRequirementsGenerator", true);
            var saved = (ISystemRequirements)generator.GetMethod("Create").Invoke(null, new object[] { requirements });

            Assert.Equal(true, saved.SntpTimeSynchronization);
            Assert.Equal("time.test", saved.SntpTimeServer);
            Assert.Equal(30, saved.SntpTimeUpdateInterval);
        }

        [Fact]
        public void PageSavesBackWhatItLoaded()
        {
            var ide = typeof(ISystemRequirements).Assembly;
            var loaded = (ISystemRequirements)Activator.CreateInstance(ide.GetType(Ns + "SystemRequirements", true));
            loaded.SntpTimeSynchronization = false;
            loaded.PowerSavingDisplay = true;
            loaded.SerialPortTypes[2] = SerialPortType.RS485;
            var requirements = (IList)Activator.CreateInstance(typeof(ObservableCollection<>).MakeGenericType(ide.GetType(Ns + "SystemRequirement", true)));
            var loader = Activator.CreateInstance(ide.GetType(Ns + "SettingsViewModelAppender", true), null, requirements);

            loader.GetType().GetMethod("AppendSystemRequrements").Invoke(loader, new object[] { loaded });
            var saved = (ISystemRequirements)ide.GetType(Ns + "ProjectSystemRequirementsGenerator", true).GetMethod("Create").Invoke(null, new object[] { requirements });

            Assert.Equal(false, saved.SntpTimeSynchronization);
            Assert.Equal(true, saved.PowerSavingDisplay);
            Assert.Equal(SerialPortType.RS485, saved.SerialPortTypes[2]);
        }

        /// <summary>
        /// The network section of one interface edits what the generator saves for that
        /// interface; an address that is not four plain numbers 0-255 is an error there.
        /// </summary>
        [Fact]
        public void NetworkSectionEditsAreWhatThePageSavesForItsInterface()
        {
            var ide = typeof(ISystemRequirements).Assembly;
            var requirements = (IList)Activator.CreateInstance(typeof(ObservableCollection<>).MakeGenericType(ide.GetType(Ns + "SystemRequirement", true)));
            var section = Activator.CreateInstance(ide.GetType(Ns + "NetworkControlViewModel", true), 1, requirements, "LAN B");

            Set(section, "SectionIncluded", true);
            Set(section, "Dhcp", false);
            Set(section, "IpAddress", "192.168.1.010");
            Assert.True(((System.ComponentModel.INotifyDataErrorInfo)section).HasErrors);
            Set(section, "IpAddress", "192.168.1.10");
            Set(section, "SubnetMask", "255.255.255.0");
            Assert.False(((System.ComponentModel.INotifyDataErrorInfo)section).HasErrors);

            var saved = (ISystemRequirements)ide.GetType(Ns + "ProjectSystemRequirementsGenerator", true).GetMethod("Create").Invoke(null, new object[] { requirements });

            Assert.False(saved.NetworkInterfaceRequirements.ContainsKey(0));
            Assert.Equal("192.168.1.10", saved.NetworkInterfaceRequirements[1].IPAddress);
            Assert.Equal("255.255.255.0", saved.NetworkInterfaceRequirements[1].SubnetMask);
            Assert.Equal(false, saved.NetworkInterfaceRequirements[1].Dhcp);
        }

        /// <summary>
        /// The page's import of a converted project's old settings starts with its SNTP settings;
        /// a project without an SNTP configuration stopped the import at once (First on no item).
        /// </summary>
        [Fact]
        public void ImportingOldSettingsOfAProjectWithoutSntpConfigurationAddsNoSntpRequirement()
        {
            var ide = typeof(ISystemRequirements).Assembly;
            var requirements = (IList)Activator.CreateInstance(typeof(ObservableCollection<>).MakeGenericType(ide.GetType(Ns + "SystemRequirement", true)));
            var appender = Activator.CreateInstance(ide.GetType(Ns + "SettingsViewModelAppender", true), null, requirements);
            var finder = new ServiceDouble<IProjectItemFinder>().On("GetProjectItems", _ => new List<IDesignerProjectItem>()).Service;
            var importer = Activator.CreateInstance(ide.GetType(Ns + "OldSystemSettingsImporter", true),
                null, new LazyWrapper<IProjectItemFinder>(() => finder), null, null, requirements, appender);

            importer.GetType().GetMethod("Import").Invoke(importer, null);

            Assert.Empty(requirements);
        }

        private static void Set(object target, string property, object value)
            => target.GetType().GetProperty(property).SetValue(target, value);
    }
}
