using Peldevio.ApplicationFramework.Common.Threading;
using Peldevio.ApplicationFramework.Common.Utilities.Threading;
using Peldevio.ApplicationFramework.Interfaces;
using Storage.Threading;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.Native;
using Core.Api.DI.PlatformFactory;

namespace Peldevio.ApplicationFramework.Tools.Threading
{
	[DependentUpon(typeof(NativeToolCF))]
	public class ScopeToolCF : ToolBase
	{
		private static ICpuInfoService cpuInfoService;

		private static ICpuInfoService CpuInfoService
		{
			get
			{
				if (cpuInfoService == null)
				{
					cpuInfoService =
						ServiceContainerCF.GetService<
							IPlatformFactoryService>()
						.Create<
							ICpuInfoService>();
				}
				return cpuInfoService;
			}
		}

		protected override void RegisterServices()
		{
			base.RegisterServices();
			RegisterService<IScopeService>(GetScopeService());
			// The action consumers of Peldevio.ApplicationFramework.Threading (the built SQLite storage's) ask for that namespace's scope contract: its own
			// service, chosen the same way.
			RegisterService<Peldevio.ApplicationFramework.Threading.IScopeService>(CpuInfoService.IsSingleCore()
				? new Peldevio.ApplicationFramework.Threading.ScopeServiceCF()
				: new Peldevio.ApplicationFramework.Threading.EmptyScopeService());
		}

		/// <summary>
		/// Choose which type of scope service to use. On a single CPU-core we use
		/// lock-based scopes; on more than one core we use an EmptyScope instead.
		/// </summary>
		/// <returns> An IScopeService. </returns>
		private static IScopeService GetScopeService()
		{
			if (CpuInfoService.IsSingleCore())
			{
				return new ScopeServiceCF();
			}

			return new EmptyScopeService();
		}
	}
}
