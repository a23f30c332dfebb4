/*
 * Declares a user-level secured feature that turns off the filling of gaps in trend data with
 * interpolated values, so trends show only recorded values and may have breaks. The feature is
 * marked essential. Its identities are a fixed GUID and the external number 300.
 */
using System;
using Core.Api.DI;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.vNext;

public sealed class DisableGapsFilteringFeature : SecuredFeature
{
    protected override Guid InternalId => new Guid("8eeefe6c-6ff9-4c71-917b-e99c60ad2b87");

    protected override int ExternalId => 300;

    protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.User;

    protected override string FriendlyName => TextsIde.DisableGapsFiltering_FriendlyName;

    protected override string Description => "HMI.NET is able to bridge gaps by interpolating the value into the data structure between the last and the next value. This ensures a continuous display of a trend curve. However, in some cases the user may prefer only to display original values and not interpolated ones. As a result trend curves may not be continuous.";

    protected override bool IsEssential => true;

    public DisableGapsFilteringFeature()
        : base(true, true)
    {
    }
}
