/*
 * Registers one DriverPropertiesService as IDriverPropertiesService, sets the tool name on Init
 * after base initialization, and disposes that service on Stop before the base stop runs.
 */
namespace Peldevio.ApplicationFramework.Tools.DriverProperties;

using System;
using Core.Api.DI;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Toolbox;

[PeldevioTool]
public sealed class DriverPropertiesTool : ToolBaseIde
{
	protected override void RegisterServices()
	{
		this.RegisterService<IDriverPropertiesService>(new DriverPropertiesService());
	}

	protected override void Init()
	{
		base.Init();
		this.Name = ToolboxConstants.DriverPropertyToolName;
	}

	protected override void Stop()
	{
		// The cast relies on DriverPropertiesService implementing IDisposable; the
		// null-conditional operator skips disposal when no service is returned.
		var service = this.GetServiceSafe<IDriverPropertiesService>();
		((IDisposable)service)?.Dispose();

		base.Stop();
	}
}
