/*
 * Defines a tool that registers its services: a lazily created action mapper, one MessageFilter
 * under both the hit-detection and idle-filtering interfaces, and an ApplicationServiceIde. Run
 * initializes that application service after the base run, and Stop shuts it down before the base
 * stop. RegisterServices must therefore run before Run or Stop.
 */
using Core.Api.DI;
using HardCoded.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.HardCoded
{
	[PeldevioTool()]
    public class HardCodedToolIde : ToolBaseIde
    {
        /// <summary>
        /// Assigned in RegisterServices and dereferenced by Run and Stop.
        /// </summary>
        IApplicationService applicationService;
        private ApplicationService CreateApplicationService()
        {
            return new ApplicationServiceIde();
        }

		protected override void RegisterServices()
		{
			base.RegisterServices();

			RegisterServiceLazy<IActionMapperService>(() => new ActionMapperService());

			// A single instance backs both interfaces, so both services share its state.
			var messageFilter = new MessageFilter();
			RegisterService<IMessageHitDetectionService>(messageFilter);
			RegisterService<IIdleNotificationFilteringService>(messageFilter);

			applicationService = CreateApplicationService();
			RegisterService(applicationService);
		}

		protected override void Init()
        {
            base.Init();
            Name = "hard coded tool";
        }

        protected override void Run()
        {
            base.Run();
            applicationService.Initialize();
        }

        protected override void Stop()
        {
            applicationService.ShuttingDown();
            base.Stop();
        }
    }
}
