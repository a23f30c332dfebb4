using System;
using System.IO;
using System.Threading;
using System.Windows;
using Core.Api.Service;
using Core.Engine.Application;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.IdeStart
{
    /// <summary>
    /// The IDE's start, in the runtime's way (Globals.Main): the tool manager is built from the
    /// tools list beside the program, the tools are loaded and started, and the window manager
    /// tool creates the main window (Init) and shows it (Run); the WPF message loop then runs
    /// until the main window is closed.
    /// </summary>
    public static class Start
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Thread.CurrentThread.Name = "PeldevioMainThread";

            var application = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            var coreApplication = new CoreApplication(false);
            var toolManager = new ApplicationEngineCe().CreateToolManager(true, coreApplication, Path.Combine(coreApplication.StartupPath, "Modules.cfgtool"));

            // The window manager reads ShowMainWindow when it runs; the integrator tool replaces
            // this service with its own.
            ServiceContainerCF.Instance.AddService(typeof(IUiBootstrapperService), new UiBootstrapperService());

            toolManager.LoadTools();
            toolManager.Start();
            try
            {
                application.Run();
            }
            finally
            {
                toolManager.StopStoppable();
            }
        }
    }
}
