// ReSharper disable once CheckNamespace
namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// A class representing the constants used for cross referencing
    /// </summary>
    public class CrossReferenceConstants
    {
        /// <summary>
        /// Metadata category name
        /// </summary>
        public const string MetadataCategoryName = "Metadata";
    }
}
