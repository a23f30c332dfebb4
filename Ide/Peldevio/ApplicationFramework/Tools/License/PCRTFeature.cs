/*
 * Declares two secured features at Limitation security level, both essential and not
 * runtime-activated, each with a fixed internal GUID. The product feature takes its external ID
 * and friendly name from the brand service. The tag-level feature uses a fixed external ID and
 * empty texts, and LicenseService looks it up when it requests capacity reservations.
 */
using Core.Api.Feature;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Tools.License
{
	public class PCRTProductFeature : SecuredFeature
	{
		private readonly ILazy<IBrandService> brandService;

		private static readonly Guid internalId = new Guid("AEF9E119-96B4-4176-AF17-4C654848761A");

		/// <summary>
		/// Passes the same base arguments as the tag-level feature. The brand service is resolved
		/// through ILazy, and its value is read only when ExternalId or FriendlyName is accessed.
		/// </summary>
		public PCRTProductFeature()
			: base(false, true)
		{
			brandService = Core.Api.Service.ServiceContainerCF.GetServiceLazy<IBrandService>();
		}

		protected override Guid InternalId => internalId;

		protected override int ExternalId => brandService.Value.RuntimeProductFeatureId;

		protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.Limitation;

		protected override string FriendlyName => brandService.Value.DetailedRuntimeProductName;

		protected override string Description => string.Empty;

		protected override bool IsEssential => true;

		protected override bool RuntimeActivated => false;
	}

	public class PCRTTagLevelFeature : SecuredFeature
	{
		private readonly static Guid internalId = new Guid("C26799C0-9E4F-41CF-B91A-74E7B0956AD9");

		public PCRTTagLevelFeature()
			: base(false, true)
		{
		}

		protected override Guid InternalId => internalId;

		protected override int ExternalId => 39;

		protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.Limitation;

		protected override string FriendlyName => string.Empty;

		protected override string Description => string.Empty;

		protected override bool IsEssential => true;

		protected override bool RuntimeActivated => false;
	}
}
