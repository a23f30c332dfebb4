using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Provides information about deprecated features.
    /// </summary>
    public interface IDeprecatedFeaturesInfo
    {
        /// <summary>
        /// Gets the hashes of the deprecated features.
        /// </summary>
        IReadOnlyList<string> FeatureHashes { get; }
    }
}
