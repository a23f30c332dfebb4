/*
 * Declares a secured feature that turns off store-and-forward gaps filtering. It supplies the
 * fixed identifiers, a required security level of Accessible, a localized friendly name, a
 * description and a non-essential flag for the SecuredFeature base class to read.
 */
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools
{
   public sealed class DisableGapsFilteringFeature : SecuredFeature
    {
        public DisableGapsFilteringFeature()
            : base(false, true)
        {
        }

        protected override System.Guid InternalId
        {
            get { return new System.Guid("D2F69A13-805B-44d4-A97B-FAC1C3F45BFE"); }
        }

        protected override int ExternalId
        {
            get { return 0x0200007; }
        }

        protected override SecurityLevel RequiredSecurityLevel
        {
            get { return SecurityLevel.Accessible; }
        }

        protected override string FriendlyName
        {
            get { return TextsIde.DisableGapsFiltering_FriendlyName; }
        }

        protected override string Description
        {
            // Unlike FriendlyName, this text is not taken from the resource texts.
            get { return "Disables store and forward Gaps filtering. Making this feature essential will disable all gap filtering, not just for your project."; }
        }

        protected override bool IsEssential
        {
            get { return false; }
        }
    }
}
