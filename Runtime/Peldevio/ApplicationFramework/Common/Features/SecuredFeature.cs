namespace Peldevio.ApplicationFramework.Common.Features
{
    using System;

    using Core.Api.Feature;

    public abstract class SecuredFeature : Feature, ISecuredFeature
    {
        // ****************************************************************************
        // Constructor
        protected SecuredFeature(bool isRuntimeFeature, bool isEnabled)
            : base(isRuntimeFeature, isEnabled)
        {
        }

        // ****************************************************************************
        // Properties
        protected abstract Guid InternalId { get; }
        protected abstract int ExternalId { get; }
        protected abstract SecurityLevel RequiredSecurityLevel { get; }
        protected abstract String FriendlyName { get; }
        protected abstract String Description { get; }
        protected abstract Boolean IsEssential { get; }
        protected virtual Boolean RuntimeActivated { get { return false; } }

        // ****************************************************************************
        // ISecuredFeature Implementation
        Guid ISecuredFeature.InternalId
        {
            get { return InternalId; }
        }

        int ISecuredFeature.ExternalId
        {
            get { return ExternalId; }
        }

        SecurityLevel ISecuredFeature.RequiredSecurityLevel
        {
            get { return RequiredSecurityLevel; }
        }

        string ISecuredFeature.FriendlyName
        {
            get { return FriendlyName; }
        }

        string ISecuredFeature.Description
        {
            get { return Description; }
        }

        bool ISecuredFeature.IsEssential
        {
            get { return IsEssential; }
        }

        Boolean ISecuredFeature.RuntimeActivated
        {
            get { return RuntimeActivated; }
        }

        // ****************************************************************************

        /// <summary>
        /// A design-time feature, enabled as far as its licence allows, as the IDE's other secured features are built.
        /// The flags keep the feature out of the feature lists of the project settings and of the wizard; no such
        /// list stands in this repository, so there is nothing they keep it out of.
        /// </summary>
        protected SecuredFeature(bool hideFeatureInProjectSettings, bool hideFeatureInWizard, bool isRuntimeFeature = false, bool isEnabled = true)
            : this(isRuntimeFeature, isEnabled)
        {
        }
    }
}
