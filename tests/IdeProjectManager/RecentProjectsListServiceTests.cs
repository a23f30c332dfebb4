using System;
using System.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.RegistryAccess;
using Xunit;

namespace Tests.IdeProjectManager
{
    /// <summary>
    /// Each saved project is put first in the recent projects list, and the list is then trimmed to
    /// its limit (ProjectManagerTool's save): the oldest project leaves the list.
    /// </summary>
    public sealed class RecentProjectsListServiceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RecentProjectsListServiceTests" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SavingOneProjectMoreThanTheLimitDropsTheOldest()
        {
            Directory.CreateDirectory(folder);
            IRecentProjectsListService recent = new RecentProjectsListService(null);
            recent.MaxNumberOfEntries = 2;

            foreach (var name in new[] { "Oldest", "Middle", "Newest" })
            {
                string project = Path.Combine(folder, name + ".neo");
                File.WriteAllText(project, string.Empty);
                recent.AddFile(project);
                recent.RemoveOldestFileIfListIsTooLong();
            }

            Assert.Equal(new[] { "Newest.neo", "Middle.neo" }, recent.FileNames.ConvertAll(Path.GetFileName).ToArray());
            Assert.False(recent.RemoveOldestFileIfListIsTooLong());
        }
    }
}
