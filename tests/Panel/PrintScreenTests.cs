using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Api.Application;
using Core.Api.DI.PlatformFactory;
using Core.Api.Notification;
using Core.Api.Service;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Tools.Screen;
using Tests.Extensions;
using Xunit;

namespace Tests.Panel
{
    /// <summary>
    /// The print screen action saves a picture of the screen, as PNG, at the path the file logic gives for
    /// the action's destination and the screen's title.
    /// </summary>
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class PrintScreenTests
    {
        private sealed class Panel : ICoreApplication
        {
            public string BrandName => null;

            public string StartupPath => Path.GetTempPath();

            public string HostingApplication => "Tests";

            public bool IsInSimulationMode => false;
        }

        [Fact]
        public void TheScreenshotIsSavedAsPngWhereTheFileLogicSays()
        {
            var target = Path.Combine(Path.GetTempPath(), "screenshot-" + Guid.NewGuid().ToString("N") + ".png");
            TargetPathFileInfo asked = null;
            var screen = new ServiceDouble<IScreen>().On("get_ScreenTitle", args => "Pumps").Service;
            var screenManager = new ServiceDouble<IScreenManager>()
                .On("get_MainScreen", args => new ServiceDouble<IMainScreen>().Service)
                .On("get_ActiveScreen", args => screen).Service;
            var filePathLogic = new ServiceDouble<IFilePathLogic>()
                .On("GetTargetPathForFile", args => { asked = (TargetPathFileInfo)args[0]; return target; })
                .On("VerifyDiscSpace", args => true).Service;
            var platformFactory = new ServiceDouble<IPlatformFactoryService>().On("Create", args => filePathLogic).Service;
            var services = new object[] { new Panel(), screenManager, platformFactory };
            var types = new[] { typeof(ICoreApplication), typeof(IScreenManager), typeof(IPlatformFactoryService), typeof(IMultiLanguageServiceCF), typeof(INotifierService) };
            var previous = types.Select(type => ServiceContainerCF.Instance.GetService(type)).ToArray();
            Array.ForEach(types, type => ServiceContainerCF.Instance.RemoveService(type));
            for (int i = 0; i < services.Length; i++)
            {
                ServiceContainerCF.Instance.AddService(types[i], services[i]);
            }

            try
            {
                IPrintScreenService printScreen = new PrintScreenServiceCF(
                    new LazyCF<ISystemSettings>(() => new ServiceDouble<ISystemSettings>().Service));

                printScreen.PrintCurrentScreen(PrintScreenAction.SaveScreenShot, FileDirectory.AppData, string.Empty);

                for (int wait = 0; wait < 100 && !File.Exists(target); wait++)
                {
                    Thread.Sleep(100);
                }

                Thread.Sleep(200);
                Assert.Equal(FileDirectory.AppData, asked.FileDirectory);
                Assert.Equal("Pumps", asked.FileName);
                using (var saved = Image.FromFile(target))
                {
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, saved.RawFormat.Guid);
                    Assert.Equal(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size, saved.Size);
                }
            }
            finally
            {
                Array.ForEach(types, type => ServiceContainerCF.Instance.RemoveService(type));
                for (int i = 0; i < types.Length; i++)
                {
                    if (previous[i] != null)
                    {
                        ServiceContainerCF.Instance.AddService(types[i], previous[i]);
                    }
                }

                File.Delete(target);
            }
        }
    }
}
