/*
 * Registers the third-party control import service with the tool framework and gives the tool its
 * display name. Each of the service's four dependencies is wrapped in Lazy, so it is fetched from
 * the service container only when the service first uses it, not when the service is built.
 */
using System;
using Core.Api.DI;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ImportThirdPartyControls
{
	[PeldevioTool]
	public class ImportThirdPartyControlsTool : ToolBaseIde
	{
		protected override void RegisterServices()
		{
			// Registered lazily, so the service and its retry of pending copies are only created
			// on first request.
			base.RegisterServiceLazy<IImportThirdPartyControlsService>(() => new ImportThirdPartyControlsService(new Lazy<IWelcomeScreenService>(ServiceContainerCF.GetService<IWelcomeScreenService>), new Lazy<IGlobalCommandService>(ServiceContainerCF.GetService<IGlobalCommandService>), new Lazy<IMessageBoxServiceIde>(ServiceContainerCF.GetService<IMessageBoxServiceIde>), new Lazy<IProjectManager>(ServiceContainerCF.GetService<IProjectManager>)));
		}

		protected override void Init()
		{
			this.Name = TextsIde.ImportToolNameAlias;
			base.Init();
		}
	}
}
