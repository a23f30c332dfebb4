using System;
using System.Collections;
using System.Collections.ObjectModel;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The system requirements page's SNTP section and the page's save share one requirement list:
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

        private static void Set(object target, string property, object value)
            => target.GetType().GetProperty(property).SetValue(target, value);
    }
}
