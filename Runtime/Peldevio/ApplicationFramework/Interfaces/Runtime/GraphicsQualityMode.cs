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
        Compatibility = 3,
        /// <summary>Symbols are stored as PNG (the IDE's symbol service); no code shows another name for it (own value)</summary>
        RGB = 4,
        /// <summary>The symbol archive's entries are stored uncompressed (the IDE's symbol archive); own value</summary>
        Performance = 5,
        /// <summary>Symbols get the classic transparency format (the IDE's symbol archive); own value</summary>
        Classic = 6
    }
}
