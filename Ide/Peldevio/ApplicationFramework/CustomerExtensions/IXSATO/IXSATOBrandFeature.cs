/*
 * Defines the brand feature that gates all IXSATO customizations: a secured feature with fixed
 * internal and external identifiers, a low required security level, and a localized name and
 * description.
 */
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO
{
	[BrandedFeature]
	public class IXSATOBrandFeature : SecuredFeature
	{
		public IXSATOBrandFeature(bool isEnabled)
			: base(CustomerExtensingCompilationSymbols.IsDevelopment(), isEnabled) {}

		protected override System.Guid InternalId
			=> new System.Guid("42764401-4E0B-4FBC-BB58-AF80384A0897");

		protected override int ExternalId
			=> 8001;

		protected override Core.Api.Feature.SecurityLevel RequiredSecurityLevel
			=> Core.Api.Feature.SecurityLevel.LOW;

		protected override string FriendlyName
			=> TextsIde.IXSATOBrandFeature_FriendlyName;

		protected override string Description
			=> TextsIde.IXSATOBrandFeature_Description;

		/// <summary>
		/// The feature is marked essential only when IsDevelopment reports true, the same value
		/// passed as the first base constructor argument.
		/// </summary>
		protected override bool IsEssential
			=> CustomerExtensingCompilationSymbols.IsDevelopment();
	}
}
