using System;
using System.Threading;
using System.Windows;
using Core.Api.Service;
using Core.Controls.Api.Designer;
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
            OriginalAssemblies.Register();
            Thread.CurrentThread.Name = "PeldevioMainThread";

            var application = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            // The IDE hosts the designer (PeldevioDesignerProperties: whoever hosts it sets the flag).
            PeldevioDesignerProperties.IsInDesignMode = true;
            // The IDE hosts the compact framework tools on the desktop, as the runtime's Globals does there: a
            // simulated CE application, so the tools that need a panel (the storage device detection's root
            // component listeners) stay off, as the IDE registers no root component service.
            var coreApplication = new CoreApplication(true);
            var moduleConfigurations = new ModuleConfigurations();
            moduleConfigurations.Configurations.Add(new ModuleConfiguration { Path = MacroPathSupport.SharedDirectoryMacro });
            var toolManager = new ApplicationEngine().CreateToolManager(coreApplication, moduleConfigurations);

            // The window manager reads ShowMainWindow when it runs; the integrator tool replaces
            // this service with its own. It is added once the tools are composed: while they are
            // created the container holds only the engine's services (LazyLoadControlTool checks that).
            toolManager.OnToolAdded += (sender, e) => ServiceContainerCF.Instance.AddService(typeof(IUiBootstrapperService), new UiBootstrapperService());

            toolManager.BeginStart();
            application.Run();
        }
    }
}
