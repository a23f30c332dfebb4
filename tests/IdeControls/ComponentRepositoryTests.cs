using System;
using System.IO;
using System.Reflection;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.Model;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeControls
{
    /// <summary>
    /// The component library's store: a component file
    /// added goes into the library folder of the public documents and is read back from there.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class ComponentRepositoryTests : IDisposable
    {
        private readonly string documents = Path.Combine(Path.GetTempPath(), "Yard documents " + Guid.NewGuid().ToString("N"));
        private readonly string sourceFolder = Path.Combine(Path.GetTempPath(), "Yard components " + Guid.NewGuid().ToString("N"));

        private const string Company = "Yard test company";

        public ComponentRepositoryTests()
        {
            Directory.CreateDirectory(sourceFolder);
            ServiceContainerCF.Instance.Clear();
            // The IDE's paths keep the brand service they asked for first (in the process): this test's is the one they ask for.
            typeof(PeldevioApplicationDT).GetField("m_BrandService", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ServiceContainerCF.Instance.AddService(typeof(IFileSettingsServiceIde),
                new ServiceDouble<IFileSettingsServiceIde>().On("get_CommonApplicationDataFolder", args => documents).Service);
            // The import settings (which hold the public documents path) look at the command line and
            // keep their state in the registry under the brand's names.
            ServiceContainerCF.Instance.AddService(typeof(ICommandLineService), new ServiceDouble<ICommandLineService>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IBrandServiceIde), new ServiceDouble<IBrandServiceIde>()
                .On("get_CompanyName", args => Company)
                .On("get_ProductFamilyName", args => "Designer")
                .On("get_PreviousProductFamilyNames", args => new string[0]).Service);
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(sourceFolder, true);
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\" + Company, false);
            if (Directory.Exists(documents))
            {
                Directory.Delete(documents, true);
            }
        }

        [Fact]
        public void AnAddedComponentFileIsReadBackFromTheLibraryAndIsNotAddedTwice()
        {
            // Made as the component library tool registers it; the tool itself can't register under
            // Mono, as its lambdas share a class with its window's (a WPF type).
            IComponentRepository repository = new ComponentRepository();
            string source = Path.Combine(sourceFolder, "Pump.zip");
            File.WriteAllBytes(source, new byte[] { 1, 2, 3 });

            IComponentInfo added = repository.AddComponent(source);

            IComponentInfo read = Assert.Single(repository.Components);
            Assert.Equal("Pump", read.DisplayName);
            Assert.Equal(added.FullFileName, read.FullFileName);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(read.FullFileName));
            Assert.Throws<IOException>(() => repository.AddComponent(source));
        }
    }
}
