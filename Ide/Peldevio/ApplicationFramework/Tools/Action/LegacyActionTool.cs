/*
 * A designer tool that registers a LegacyActionService as ILegacyActionService, giving it a lazily
 * resolved feature security service from the container.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DI;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Action {
	[PeldevioTool]
	public class LegacyActionTool : ToolBaseIde {
		protected override void Init() {
			base.Init();
		}

		protected override void RegisterServices() {
			base.RegisterServices();
			RegisterService<ILegacyActionService>(new LegacyActionService(ServiceContainerCF.GetServiceLazy<Core.Api.Feature.IFeatureSecurityService>()));
		}
	}
}
