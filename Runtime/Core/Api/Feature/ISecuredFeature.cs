using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Core.Api.Feature
{
    /// <summary>
    /// Combines feature identity and access level with change notification, so bound views can
    /// follow its state changes.
    /// </summary>
    public interface ISecuredFeature : IFeature, INotifyPropertyChanged
    {
        /// <summary>
        ///   The globally unique identifier for this feature.
        /// </summary>
        Guid InternalId { get; }

        /// <summary>
        ///   The externally communicated ID.
        /// </summary>
        int ExternalId { get; }

        /// <summary>
        ///   The applicable security level of this feature (None, Low, High)
        /// </summary>
        SecurityLevel RequiredSecurityLevel { get; }

        /// <summary>
        /// Shown to users, while InternalId and ExternalId identify the feature in code.
        /// </summary>
        string FriendlyName { get; }

        string Description { get; }

        /// <summary>
        ///   Designate this feature can have the 'Essential' designation
        /// </summary>
        bool IsEssential { get; }

        /// <summary>
        /// Set when the feature is activated at runtime rather than at design time.
        /// </summary>
        bool RuntimeActivated { get; }
    }
}
