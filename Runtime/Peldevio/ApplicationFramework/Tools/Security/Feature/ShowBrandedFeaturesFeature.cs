/*
 * Secured feature that reports a fixed internal GUID, external id 1021, localized name and
 * description, a system-administrator security level requirement, and non-essential status.
 */
using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Security.Feature;

public class ShowBrandedFeaturesFeature : SecuredFeature
{
  /// <summary>
  /// Unlike the plain action features, both base arguments are fixed: false, then true.
  /// </summary>
  public ShowBrandedFeaturesFeature() : base(false, true) { }

  // Protected Overrides
  protected override Guid InternalId => new Guid("CEE01687-AB85-4D5D-AD3C-94515B021164");

  protected override int ExternalId => 1021;

  protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.SystemAdministrator;

  protected override string FriendlyName => TextsCF.ShowAllFeaturesBrandedIncluded_FriendlyName;

  protected override string Description => TextsCF.ShowAllFeaturesBrandedIncluded_Description;

  protected override bool IsEssential => false;
}
