/*
 * Chooses the manifest version from the OPC client's controllers: V2022_05 if at least one active
 * OPC DA container exists, otherwise V2018_08.
 */
using Assertion = Core.Utilities.Assertion;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	internal sealed class ApplicationManifestVersionResolver : IApplicationManifestVersionResolver
	{
		private readonly ILazy<IOpcClientServiceIde> _opcService;

		public ApplicationManifestVersionResolver(ILazy<IOpcClientServiceIde> opcService)
		{
			Assertion.Assert.IsNotNull(opcService, "opcService");
			_opcService = opcService;
		}

		public ApplicationManifestVersion Resolve()
		{
			IOpcClientServiceIde value = _opcService.Value;
			// A null service or a null controller list both fall through to V2018_08; the
			// controllers are read through the IOpcClientServiceCF interface.
			IExtendedBindingList<IDataSourceContainer> extendedBindingList = ((value != null) ? ((IOpcClientServiceCF)value).Controllers : null);
			// Containers of other data source types, or inactive ones, do not count.
			if (extendedBindingList != null && extendedBindingList.Any((IDataSourceContainer container) => container.DataSourceType == DataSourceType.OpcDa && container.IsActive))
			{
				return ApplicationManifestVersion.V2022_05;
			}
			return ApplicationManifestVersion.V2018_08;
		}
	}
}
