/*
 * Declares a secured, non-essential feature that needs the application-server security level. It
 * has a fixed internal identifier, a fixed external number and a localized name and description.
 */
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// Represents the AutoTransferUploadFeature settings.
    /// </summary>
    public sealed class AutoTransferUploadFeature : SecuredFeature
    {
        /// <summary>
        /// Passes false and the given enabled state to the secured feature base.
        /// </summary>
        public AutoTransferUploadFeature(bool isEnabled) : base(false, isEnabled)
        {
        }

        protected override bool IsEssential => false;

        /// <summary>
        /// A new Guid is built on each read, but from the same constant text, so the value never
        /// changes.
        /// </summary>
        protected override System.Guid InternalId => new System.Guid("7DF27104-2806-4F42-90EA-DAC03508B13F");
        protected override int ExternalId => 256;

        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.ApplicationServer;
        protected override string FriendlyName => TextsCF.AutoTransferUploadFeatureFriendlyName;
        protected override string Description => TextsCF.AutoTransferUploadFeatureDescription;
    }
}
