using System;
using System.IO;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Core.Api.Tools;
using Newtonsoft.Json.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Tests.Extensions;
using X3Transfer.Validation.Rules;
using Xunit;

namespace Tests.IdeAppData
{
    /// <summary>
    /// The build's app data tool writes the project's validation rules as JSON beside the project.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class AppDataToolTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "AppDataToolTests" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void BuildWritesTheCurrentProjectsRulesAndAddsNoFiles()
        {
            Directory.CreateDirectory(folder);
            ServiceContainerCF.Instance.AddService(typeof(INameService), new ServiceDouble<INameService>().On("GetProjectName", a => "Line 4").Service);
            var toolType = typeof(ValidationRulesProvider).Assembly.GetType("Peldevio.ApplicationFramework.Tools.AppData.AppDataToolIde", true);
            var tool = Activator.CreateInstance(toolType, true);
            ((ITool)tool).Owner = ServiceContainerCF.Instance;

            var files = ((IAdditionalStorage)tool).GetBuildFiles(folder, "Build", TargetPlatform.Windows);

            Assert.Empty(files);
            // The file name is a hidden string, which comes back as its number.
            var rules = JObject.Parse(File.ReadAllText(Path.Combine(folder, "114758")));
            Assert.Equal("Line 4", (string)rules["ProjectName"]);
        }
    }
}
