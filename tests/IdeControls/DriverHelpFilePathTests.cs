using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Help;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeControls
{
    [Collection(ServiceContainerCollection.Name)]
    public class DriverHelpFilePathTests
    {
        private static Type HelpType(string name)
        {
            return typeof(HelpTool).Assembly.GetType("Peldevio.ApplicationFramework.Tools.Help.HelpGenerator." + name, true);
        }

        [Fact]
        public void HelpFilesAreFoundInTheDriverFolderFirstThenInTheCommonFolderAndAMissingOneIsNotContained()
        {
            string root = Path.Combine(Path.GetTempPath(), "DriverHelpFilePathTests_" + Guid.NewGuid().ToString("N"));
            string driver = Path.Combine(root, "driver", "sub");
            string common = Path.Combine(root, "common");
            Directory.CreateDirectory(driver);
            Directory.CreateDirectory(common);
            try
            {
                File.WriteAllText(Path.Combine(driver, "Page.html"), "d");
                File.WriteAllText(Path.Combine(common, "Page.html"), "c");
                File.WriteAllText(Path.Combine(common, "Other.htm"), "c");

                var settings = (IDictionary<string, string>)Activator.CreateInstance(HelpType("Common.SettingsDictionary"));
                settings.Add("DRIVERFOLDER", Path.Combine(root, "driver"));
                settings.Add("COMMONFOLDER", common);
                settings.Add("BRANDNAME", "Acme");
                var cache = Activator.CreateInstance(HelpType("Common.FilePathCache"), Activator.CreateInstance(HelpType("Html.HtmlReplace")));
                var getPath = cache.GetType().GetMethod("GetPath");
                var contains = cache.GetType().GetMethod("ContainsFile");

                // The anchor and the "Content/" prefix are dropped; the driver copy shadows the common one.
                Assert.Equal(Path.Combine(driver, "Page.html"), getPath.Invoke(cache, new object[] { "Content/page.html#top", settings, true }));
                Assert.Equal(Path.Combine(common, "Other.htm"), getPath.Invoke(cache, new object[] { "other.htm", settings, true }));
                // The same file asked with other casing (was checked lower-cased, read as given: KeyNotFoundException).
                Assert.Equal(Path.Combine(common, "Other.htm"), getPath.Invoke(cache, new object[] { "Other.htm", settings, true }));
                Assert.False((bool)contains.Invoke(cache, new object[] { "Missing.htm", settings, true }));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void NewDriverHelpIsNeededOnlyWhenTheGuideVersionDiffersFromTheDriverVersion()
        {
            Type serviceType = typeof(HelpTool).Assembly.GetType("Peldevio.ApplicationFramework.Tools.Help.DriverHelpService", true);
            object service = Activator.CreateInstance(serviceType,
                new ServiceDouble<IApplicationSettings>().Service,
                new ServiceDouble<IControllerManagerServiceCF>().Service,
                new LazyWrapper<IMessageBoxServiceIde>(() => null),
                Activator.CreateInstance(typeof(HelpTool).Assembly.GetType("Peldevio.ApplicationFramework.Tools.Help.DriverHelpGeneratorFactory", true)));
            var isNew = serviceType.GetInterface("IDriverHelpService").GetMethod("IsNewDriverHelpVersion");
            string versionFile = Path.GetTempFileName();
            try
            {
                File.WriteAllText(versionFile, "2.1.BETA");

                // The guide was made for this driver version: nothing new to fetch (was true).
                Assert.False((bool)isNew.Invoke(service, new object[] { versionFile, "2.1.0" }));
                // The driver has another version: the guide is stale (was false).
                Assert.True((bool)isNew.Invoke(service, new object[] { versionFile, "2.2.0" }));
            }
            finally
            {
                File.Delete(versionFile);
            }
        }

        [Fact]
        public void AfterCompressedDriverHelpIsExtractedTheTemporaryFolderIsDeletedAndTheDriverFileKept()
        {
            string root = Path.Combine(Path.GetTempPath(), "DriverHelpFilePathTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "help"));
            string driverHelp = Path.Combine(root, "Driver.zip.chm");
            ServiceContainerCF.Instance.Clear();
            // The generator looks for the shared help pages in the install folder the brand names.
            typeof(PeldevioApplicationDT).GetField("m_BrandService", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ServiceContainerCF.Instance.AddService(typeof(IBrandServiceIde), new ServiceDouble<IBrandServiceIde>()
                .On("get_CompanyName", args => "DriverHelpFilePathTests").On("get_ProductFamilyName", args => "Designer").Service);
            try
            {
                File.WriteAllText(Path.Combine(root, "help", "Page.html"), "p");
                using (var zip = Peldevio.Compression.ZipArchive.Create(driverHelp))
                {
                    zip.AddDirectory(Path.Combine(root, "help"), "*", SearchOption.TopDirectoryOnly);
                }
                var settings = (IDictionary<string, string>)Activator.CreateInstance(HelpType("Common.SettingsDictionary"));
                settings.Add("DDFPath", driverHelp);
                settings.Add("DeleteTempFiles", "TRUE");
                settings.Add("DefaultHelpFilePath", "default.html");
                settings.Add("SettingsDefaultFilePath", root);
                object generator = Activator.CreateInstance(HelpType("MPDHelpGenerator"));

                // (was: the driver file was handed to the folder deletion, which threw)
                ((Task<string>)generator.GetType().GetMethod("GenerateHelpFileAsync").Invoke(generator, new object[] { settings, false })).Wait();

                Assert.False(Directory.Exists(settings["HelpFilesFolderPath"]));
                Assert.True(File.Exists(driverHelp));
            }
            finally
            {
                ServiceContainerCF.Instance.Clear();
                typeof(PeldevioApplicationDT).GetField("m_BrandService", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                Directory.Delete(root, true);
            }
        }
    }
}
