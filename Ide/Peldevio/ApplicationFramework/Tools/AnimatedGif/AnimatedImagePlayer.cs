namespace Peldevio.ApplicationFramework.Tools.AnimatedGif
{
    /// <summary>
    /// The animated image player; only the name of its frame count property, the metadata detail key
    /// the validator reads, is used.
    /// </summary>
    internal static class AnimatedImagePlayer
    {
        public const string NumberOfFramesPropertyName = "NumberOfFramesPropertyName";
    }
}
