/*
 * Provides the version info service and hooks the version box into the first welcome-screen
 * greeting. RegisterServices chooses which IVersionInfoService the container holds. It registers a
 * SilentVersionInfoService when the silent command-line switch is present or the brand turns the
 * box off, and the tool itself otherwise. Init acts only when the brand turns the box on: it adds
 * MessageInfoOptions to the IDE options and subscribes to FirstGreeting, whose handler asks the
 * container for whichever IVersionInfoService is registered.
 */
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Tools.SilentMode;
using System;

namespace Peldevio.ApplicationFramework.Tools.VersionInfoBox
{
    /// <summary>
    /// Version info box.
    /// </summary>
    [PeldevioTool]
    public partial class VersionInfoTool : ToolBaseIde, IVersionInfoService
    {
        /// <summary>
        /// The parameterless form obtains each dependency as an ILazy handle through
        /// GetServiceLazy, so none is read until its .Value is used.
        /// </summary>
        public VersionInfoTool()
            : this(GetServiceLazy<IIDEOptionsService>(), GetServiceLazy<IWelcomeScreenGreetingService>(), GetServiceLazy<IWindowServiceIde>(), GetServiceLazy<ICommandLineService>(),
                GetServiceLazy<IBrandServiceIde>())
        {
        }

        public VersionInfoTool(ILazy<IIDEOptionsService> ideOptionsService, ILazy<IWelcomeScreenGreetingService> welcomeScreenGreetingService, ILazy<IWindowServiceIde> windowServiceIde, ILazy<ICommandLineService> commandLineService,
            ILazy<IBrandServiceIde> brandServiceIde)
        {
            this.ideOptionsService = ideOptionsService;
            this.welcomeScreenGreetingService = welcomeScreenGreetingService;
            this.windowServiceIde = windowServiceIde;
            this.commandLineService = commandLineService;
            brandService = brandServiceIde;
            Name = "Version Info";
        }

        protected override void Init()
        {
            base.Init();
            if (brandService.Value.ShowVersionInfoBox)
            {
                ideOptionsService.Value.AddOption<MessageInfoOptions>();
                welcomeScreenGreetingService.Value.FirstGreeting += VersionInfoTool_FirstGreeting;
            }
        }

        private void VersionInfoTool_FirstGreeting(object sender, EventArgs e)
        {
            // The call goes through the container rather than this instance, so when the silent
            // switch was given it reaches the registered SilentVersionInfoService instead.
            ServiceContainerCF.GetService<IVersionInfoService>().ShowVersionInfoOnStartup();
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();

            if (commandLineService.Value.CheckSwitch(CommandLineSwitches.CommandLineSilent) || (! brandService.Value.ShowVersionInfoBox))
            {
                RegisterService<IVersionInfoService>(new SilentVersionInfoService());
                return;
            }

            RegisterService<IVersionInfoService>(this);
        }

        private readonly ILazy<IIDEOptionsService> ideOptionsService;
        private readonly ILazy<IWelcomeScreenGreetingService> welcomeScreenGreetingService;
        private readonly ILazy<IWindowServiceIde> windowServiceIde;
        private readonly ILazy<ICommandLineService> commandLineService;
        private readonly ILazy<IBrandServiceIde> brandService;
    }
}
