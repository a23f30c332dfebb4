/*
 * Defines an experimental-panes feature as a SecuredFeature subclass whose overrides supply its
 * identifiers, the security level it needs, its display texts and whether it is essential. Each
 * getter returns a constant or a resource text, so the feature's identity and access rule do not
 * change at run time.
 */
using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.vNext
{
    /// <summary>
    /// New Unity Configurator Panes Feature
    /// </summary>
    public sealed class ExperimentalPanelsFeature : SecuredFeature
    {
        /// <summary>
        /// Initializes a new instance of the<see cref="ExperimentalPanelsFeature" /> class.
        /// </summary>
        public ExperimentalPanelsFeature ()
            : base( false, true )
        {
        }

        /// <see cref="Feature.InternalId" />
        protected override Guid InternalId
        {
            get
            {
                // A new Guid is parsed from the same literal on every read, so repeated calls
                // return equal values.
                return new Guid( "84720942-3f99-4d8f-9a7e-d57383c5d162" );
            }
        }

        /// <see cref="Feature.ExternalId" />
        protected override int ExternalId
        {
            get
            {
                return 356;
            }
        }

        /// <see cref="SecuredFeature.RequiredSecurityLevel" />
        protected override SecurityLevel RequiredSecurityLevel
        {
            get
            {
                // Access is tied to the System security level; the check itself belongs to
                // SecuredFeature.
                return SecurityLevel.System;
            }
        }

        /// <see cref="Feature.FriendlyName" />
        protected override string FriendlyName
        {
            get
            {
                // The friendly name is read from the texts resource, while the description below
                // stays a fixed English literal.
                return TextsIde.ExperimentalPanels_FriendlyName;
            }
        }

        /// <see cref="Feature.Description" />
        protected override string Description
        {
            get
            {
                return "Enables access to new Unity Configurator Rewrite Panes for EXPERIMENTAL usage. WARNING: These panes do not work correctly and are not for general use. i.e. Proceed with CAUTION.";
            }
        }

        /// <see cref="Feature.IsEssential" />
        protected override bool IsEssential
        {
            get
            {
                return false;
            }
        }
    }
}
