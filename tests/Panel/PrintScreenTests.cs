using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Engine.DI.PlatformFactory;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DateTimeEdit;
using Peldevio.ApplicationFramework.Tools.Native;
using Peldevio.ApplicationFramework.Tools.Screen;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Panel
{
    /// <summary>
    /// The print screen action saves a picture of the screen, as PNG, at the path the file logic (the one the
    /// platform factory creates from PlatformFactory.xml) gives for the action's destination, named after the
    /// screen's title and the time.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public class PrintScreenTests
    {
        [Fact]
        public void TheScreenshotIsSavedAsPngWhereTheFileLogicSays()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(PlatformFactoryToolCF)),
                Start.RuntimeTool(typeof(NativeToolCF)),
                Start.RuntimeTool(typeof(DateTimeEditToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            // the project is built for the panel (as its Main says), not run as a simulation of another target
            GlobalsBase.IsCompiledForCE = true;
            var screen = new ServiceDouble<IScreen>().On("get_ScreenTitle", args => "Pumps").Service;
            ServiceContainerCF.Instance.AddService(typeof(IScreenManager), new ServiceDouble<IScreenManager>()
                .On("get_MainScreen", args => new ServiceDouble<IMainScreen>().Service)
                .On("get_ActiveScreen", args => screen).Service);
            string folder = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>().GetTargetPathForFile(FileDirectory.Embedded_Project_Directory, false);
            try
            {
                IPrintScreenService printScreen = new PrintScreenServiceCF(
                    new LazyCF<ISystemSettings>(() => new ServiceDouble<ISystemSettings>().Service));

                printScreen.PrintCurrentScreen(PrintScreenAction.SaveScreenShot, FileDirectory.Embedded_Project_Directory, string.Empty);

                string[] saved = null;
                for (int wait = 0; wait < 100 && (saved = Directory.GetFiles(folder, "Pumps*", SearchOption.AllDirectories)).Length == 0; wait++)
                {
                    Thread.Sleep(100);
                }

                Thread.Sleep(200);
                // the screen's title, the spacer and the date-stamped name, as a PNG file right in the directory
                Assert.Equal(folder, Path.GetDirectoryName(saved.Single()));
                Assert.Matches(@"^Pumps__\d{4}(-\d\d){5}\.png$", Path.GetFileName(saved.Single()));
                using (var image = Image.FromFile(saved.Single()))
                {
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, image.RawFormat.Guid);
                    Assert.Equal(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size, image.Size);
                }
            }
            finally
            {
                toolManager.Stop();
                Directory.Delete(folder, true);
            }
        }
    }
}
