/*
 * Adds security metadata to the base feature: subclasses must supply an internal Guid, an external
 * number, a required security level, a friendly name, a description and an essential flag. The
 * constructor passes the runtime and enabled flags straight to the base class, which also keeps
 * the enabled state and the branded check. Each value reaches callers only through the explicit
 * ISecuredFeature members, which forward to the protected overrides.
 */
using System;
using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Features
{
    /// <summary>
    /// Provides functionality which is specific to secured features.
    /// </summary>
    public abstract class SecuredFeature : Feature, ISecuredFeature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecuredFeature"/> class.
        /// </summary>
        /// <param name="isRuntimeFeature">used to specify whether this feature is a runtime feature.</param>
        /// <param name="isEnabled">The is enabled.</param>
        protected SecuredFeature(bool isRuntimeFeature, bool isEnabled) : base(isRuntimeFeature, isEnabled)
        {
        }

        protected abstract Guid InternalId { get; }

        protected abstract int ExternalId { get; }

        protected abstract SecurityLevel RequiredSecurityLevel { get; }

        protected abstract string FriendlyName { get; }

        protected abstract string Description { get; }

        protected abstract bool IsEssential { get; }

        /// <summary>
        /// Defaults to false, so a subclass reports runtime activation only when it overrides this
        /// property.
        /// </summary>
        protected virtual bool RuntimeActivated
        {
            get { return false; }
        }

        #region ISecured Implementation

        /// <summary>
        /// Outside code reads these values only through an ISecuredFeature reference, because the
        /// members they forward to are protected.
        /// </summary>
        Guid ISecuredFeature.InternalId
        {
            get { return this.InternalId; }
        }

        int ISecuredFeature.ExternalId
        {
            get { return this.ExternalId; }
        }

        SecurityLevel ISecuredFeature.RequiredSecurityLevel
        {
            get { return this.RequiredSecurityLevel; }
        }

        string ISecuredFeature.FriendlyName
        {
            get { return this.FriendlyName; }
        }

        string ISecuredFeature.Description
        {
            get { return this.Description; }
        }

        bool ISecuredFeature.IsEssential
        {
            get { return this.IsEssential; }
        }

        bool ISecuredFeature.RuntimeActivated
        {
            get { return this.RuntimeActivated; }
        }

        #endregion
    }
}
