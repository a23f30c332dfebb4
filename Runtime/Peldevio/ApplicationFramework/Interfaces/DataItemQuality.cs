namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Represents the quality of a tag.
    /// </summary>
    public enum DataItemQuality
    {
        /// <summary>
        /// The quality of the tag is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The tag is of good quality.
        /// </summary>
        Good,

        /// <summary>
        /// The tag is of bad quality.
        /// </summary>
        Bad
    }
}
