using System;
using System.IO;
using System.Reflection;
using Core.Api.Application;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.TimerResolution;
using Tests.CoreParts;
using Xunit;

namespace Tests.IdeTools
{
    /// <summary>
    /// The timer resolution settings file the IDE's build writes is the one the runtime's timer
    /// resolution tool reads from its startup folder.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class TimerResolutionSettingsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "TimerResolutionSettingsTests" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void RuntimeReadsTheSettingsTheIdeBuildWrites()
        {
            Directory.CreateDirectory(folder);
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), new RuntimeHost { StartupPath = folder });

            var files = ((IAdditionalStorage)new TimerResolutionToolIde(null)).GetBuildFiles(folder, "Project", TargetPlatform.Windows);

            Assert.Equal(new[] { Path.Combine(folder, "TimerResolutionSettings.xml") }, files);
            // The reader throws when the file or one of its two settings is missing.
            var read = typeof(TimerResolutionToolCF).GetMethod("ReadSettingsFromXml", BindingFlags.Instance | BindingFlags.NonPublic);
            read.Invoke(new TimerResolutionToolCF(null, null, null), null);
        }
    }
}
