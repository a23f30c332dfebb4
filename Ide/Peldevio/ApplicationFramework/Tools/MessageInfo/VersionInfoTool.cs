/*
 * Decides whether the startup version information box can appear and ties it to the first
 * welcome-screen greeting. When the brand allows the box, Init adds MessageInfoOptions to the IDE
 * options and subscribes to FirstGreeting, whose handler calls whichever IVersionInfoService is
 * registered. RegisterServices registers this tool as that service, or a SilentVersionInfoService
 * when the StudioUnattended switch is set or the brand hides the box. Dependencies are lazy
 * handles, so none is resolved until first used.
 */
using System;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Tools.SilentMode;
using CommandLine = Peldevio.ApplicationFramework.Interfaces.ICommandLineService;

namespace Peldevio.ApplicationFramework.Tools.MessageInfo
{
    [PeldevioTool]
    public partial class VersionInfoTool : ToolBaseIde, IVersionInfoService
    {
        private readonly ILazy<IIDEOptionsService> ideOptionsService;
        private readonly ILazy<IWelcomeScreenGreetingService> welcomeScreenGreetingService;
        private readonly ILazy<IWindowServiceIde> windowServiceIde;
        private readonly ILazy<CommandLine> commandLineService;
        private readonly ILazy<IBrandServiceIde> brandServiceIde;

        /// <summary>
        /// The parameterless constructor resolves every dependency lazily from the service
        /// container; the other constructor accepts them directly.
        /// </summary>
        public VersionInfoTool()
            : this(
                GetServiceLazy<IIDEOptionsService>(),
                GetServiceLazy<IWelcomeScreenGreetingService>(),
                GetServiceLazy<IWindowServiceIde>(),
                GetServiceLazy<CommandLine>(),
                GetServiceLazy<IBrandServiceIde>())
        {
        }

        public VersionInfoTool(
            ILazy<IIDEOptionsService> ideOptionsService,
            ILazy<IWelcomeScreenGreetingService> welcomeScreenGreetingService,
            ILazy<IWindowServiceIde> windowServiceIde,
            ILazy<CommandLine> commandLineService,
            ILazy<IBrandServiceIde> brandServiceIde)
        {
            this.ideOptionsService = ideOptionsService;
            this.windowServiceIde = windowServiceIde;
            this.commandLineService = commandLineService;
            this.brandServiceIde = brandServiceIde;
            this.welcomeScreenGreetingService = welcomeScreenGreetingService;
            Name = "MessageInfo";
        }

        protected override void Init()
        {
            base.Init();

            // Without the brand flag, neither the option nor the greeting hook is added, so
            // nothing here can trigger the box.
            if (this.brandServiceIde.Value.ShowVersionInfoBox)
            {
                this.ideOptionsService.Value.AddOption<MessageInfoOptions>();
                this.welcomeScreenGreetingService.Value.FirstGreeting += OnWelcomeScreenGreetingFirst;
            }
        }

        private void OnWelcomeScreenGreetingFirst(object sender, EventArgs e)
        {
            // The service is looked up instead of using this, so after an unattended launch the
            // silent implementation receives the call.
            ServiceContainerCF.GetService<IVersionInfoService>().ShowVersionInfoOnStartup();
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();

            // Either condition picks the silent service; for example, an unattended launch with a
            // brand that shows the box still gets SilentVersionInfoService.
            if (commandLineService.Value.CheckSwitch("StudioUnattended") || !this.brandServiceIde.Value.ShowVersionInfoBox)
                RegisterService<IVersionInfoService>(new SilentVersionInfoService());
            else
                RegisterService<IVersionInfoService>(this);
        }
    }
}
