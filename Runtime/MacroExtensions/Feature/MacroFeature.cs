namespace MacroExtensions.Feature
{
    using System;

    using Core.Api.Feature;

    using MacroExtensions.Resources;

    using Peldevio.ApplicationFramework.Features;

    /// <summary>
    /// Macro Feature for the Runtime.
    /// </summary>
    public class MacroFeature : SecuredFeature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MacroFeature"/> class.
        /// </summary>
        public MacroFeature()
            : base(false, true)
        { 
        }

        /// <summary>
        /// Gets the name of the feature.
        /// </summary>
        /// <value>The name of the feature.</value>
        protected override string FriendlyName
        {
            get { return MacroExtensionsTextsCF.MacroFeature_FriendlyName; }
        }

        /// <summary>
        /// Gets the description of the feature.
        /// </summary>
        /// <value>The description.</value>
        protected override string Description
        {
            get { return MacroExtensionsTextsCF.MacroFeature_Description; }
        }

        /// <summary>
        /// Returns an immutable globally-unique identifier representing the internal ID of the feature.
        /// The ID must be a value other than System.Guid.Empty and it must not equal any ID being
        /// returned by another Feature.
        /// </summary>
        protected override Guid InternalId
        {
            get { return new Guid("a5df25c5-f363-43cc-ac36-02bb7bd6b1c0"); }
        }

        /// <summary>
        /// Returns an immutable globally-unique identifier representing the external ID of the feature.
        /// The ID must be a value 2199 or higher and it must not equal any ID being
        /// returned by another Feature.
        /// </summary>
        protected override int ExternalId
        {
            get { return 3001; }
        }

        /// <summary>
        /// Gets the required security level.
        /// </summary>
        /// <value>
        /// The required security level.
        /// </value>
        protected override SecurityLevel RequiredSecurityLevel
        {
            get { return SecurityLevel.SECURITY_LEVEL_1; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is essential.
        /// </summary>
        /// <value>
        ///   If <c>true</c>, the feature is needed for the overall system to work and should be paid attention to in
        ///   configuration tools and OPC services or if run from a server it should be used as well.
        /// </value>
        protected override bool IsEssential
        {
            get { return true; }
        }
    }
}
