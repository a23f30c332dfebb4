/*
 * Declares the secured feature that MeltaTraKeyboardHelperCF names in its platform-factory
 * attribute, giving it a fixed identity, a required security level, localized name and description
 * texts, and essential status.
 */
using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Keyboard
{
    public class MeltaTraKeyBoardFeature : SecuredFeature
    {
        #region Constructors

        public MeltaTraKeyBoardFeature() : base(true, true)
        {
        }

        #endregion

        #region Protected Properties

        protected override Guid InternalId
        {
            // A new Guid is parsed from the same constant on each read, so the identity never
            // changes between calls.
            get { return new Guid("03c97a42-ea96-483f-ae71-d88dd581fc0c"); }
        }

        protected override int ExternalId
        {
            get { return 1013; }
        }

        protected override SecurityLevel RequiredSecurityLevel
        {
            get { return SecurityLevel.UserWithSecurity; }
        }

        protected override string FriendlyName
        {
            get { return TextsCF.MeltaTraKeyBoardFeature_FriendlyName; }
        }

        protected override string Description
        {
            get { return TextsCF.MeltaTraKeyBoardFeature_Description; }
        }

        protected override bool IsEssential
        {
            get { return true; }
        }

        #endregion
    }
}
