/*
 * Defines the secured BraroTix colour feature by overriding SecuredFeature members with a fixed
 * identity, required security level, localized name and description, and the essential flag.
 * BraroTixClassicTrueColorResourceFinderToolIde registers this feature and checks whether it is
 * activated.
 */
using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.ClassicTrueColor
{
    /// <summary>
    /// Secured feature that gates the BraroTix colour scheme; it requires security-officer level to
    /// manage.
    /// </summary>
    public class BraroTixClassicTrueColorFeature : SecuredFeature
    {
        public BraroTixClassicTrueColorFeature()
            : base(false, true)
        {
        }

        /// <summary>
        /// This is a new Guid parsed from the same literal on every read, so each call returns an
        /// equal value.
        /// </summary>
        protected override Guid InternalId => new Guid("3A1E6250-24DA-4867-9ECD-EA2B6F3A5614");

        protected override int ExternalId => 35040;

        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.SecurityOfficer;

        protected override string FriendlyName => TextsIde.BraroTixClassicTrueColorFeature_FriendlyName;

        protected override string Description => TextsIde.BraroTixClassicTrueColorFeature_Description;

        protected override bool IsEssential => true;
    }
}
