namespace Peldevio.ApplicationFramework.Interfaces.Runtime
{
    /// <summary>
    /// How the project draws its graphics.
    /// </summary>
    public enum GraphicsQualityMode
    {
        /// <summary>Chosen by the panel</summary>
        Automatic,
        /// <summary>Low quality, fast</summary>
        Low,
        /// <summary>Low quality, fast</summary>
        LowQuality = Low,
        /// <summary>High quality</summary>
        High,
        /// <summary>Entries of the renderable images' archive are stored uncompressed</summary>
        Compatibility = 3
    }
}
