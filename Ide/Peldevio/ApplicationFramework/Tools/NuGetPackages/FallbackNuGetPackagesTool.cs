using Core.Api.DI;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;

namespace Peldevio.ApplicationFramework.Tools.NuGetPackages
{
	/// <summary>
	/// Registers a fallback NuGet packages service when no other NuGet packages service is present.
	/// </summary>
	[PeldevioTool]
	public sealed class FallbackNuGetPackagesTool : ToolBaseIde
	{
		/// <inheritdoc/>
		protected override void RegisterServices()
		{
			base.RegisterServices();

			// A service registered earlier wins; this fallback is added only when none exists, so
			// tool registration order decides which one is used.
			if (ServiceContainerCF.Instance.IsServicePresent<INuGetPackagesService>() == false)
			{
				RegisterService<INuGetPackagesService>(new FallbackNuGetPackagesService());
			}
		}
	}
}
