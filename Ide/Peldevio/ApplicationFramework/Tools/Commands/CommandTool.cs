/*
 * Registers command-related services with the IDE tool framework and supplies commands that open
 * the about box and the options dialog. CommandTool registers three services before deferring to
 * the base registration, then sets its name before base initialization. IdeCommands looks up its
 * two services from the service container on first use and keeps them for later calls.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.HardCoded;
using Core.Api.Tools;
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Tools.Commands
{
    [PeldevioTool]
    [DependentUpon(typeof(HardCodedToolIde))]
    public class CommandTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            RegisterService<ICommandManagerService>(new CommandManagerService());
            // Unlike the other two, this service is given as a factory delegate rather than a
            // ready instance.
            RegisterServiceLazy<IGlobalCommandService>(() => new GlobalCommandService());
            RegisterService<IProjectBuilder>(new ProjectBuilder());
            base.RegisterServices();
        }

        protected override void Init()
        {
            Name = "Commands";
            base.Init();
        }
    }

    class IdeCommands
    {
        IIDEOptionsService ideOptionsService;
        IAboutService aboutService;

        IIDEOptionsService optionsService
        {
            get
            {
                // A null lookup result is not cached, so each later access repeats the lookup
                // until it returns a service.
                if (ideOptionsService == null)
                {
                    ideOptionsService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IIDEOptionsService>();
                }
                return ideOptionsService;
            }
        }

        IAboutService aboutServiceRef
        {
            get
            {
                if (aboutService == null)
                {
                    aboutService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IAboutService>();
                }
                return aboutService;
            }
        }

        internal void CmdAbout()
        {
            aboutServiceRef.ShowAboutBox();
        }

        internal void CmdIdeOptions()
        {
            optionsService.Show();
        }
    }
}
