using System;
using System.Threading;
using System.Windows;
using Core.Api.Service;
using Core.Engine.Application;
using Core.Engine.DI.Configuration;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.IdeStart
{
    /// <summary>
    /// The IDE's start, the engine's way: ApplicationEngine builds the MEF tool manager over the
    /// assemblies beside the program ($(SharedDirectory)); BeginStart composes the exported tools,
    /// sorts them by DependentUpon and registers, initializes and runs them; the window manager tool
    /// creates the main window (Init) and shows it (Run). The WPF message loop then runs until the
    /// main window is closed, when the window manager stops the tool manager.
    /// </summary>
    public static class Start
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Thread.CurrentThread.Name = "PeldevioMainThread";

            var application = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            var coreApplication = new CoreApplication(false);
            var moduleConfigurations = new ModuleConfigurations();
            moduleConfigurations.Configurations.Add(new ModuleConfiguration { Path = MacroPathSupport.SharedDirectoryMacro });
            var toolManager = new ApplicationEngine().CreateToolManager(coreApplication, moduleConfigurations);

            // The window manager reads ShowMainWindow when it runs; the integrator tool replaces
            // this service with its own.
            ServiceContainerCF.Instance.AddService(typeof(IUiBootstrapperService), new UiBootstrapperService());

            toolManager.BeginStart();
            application.Run();
        }
    }
}
