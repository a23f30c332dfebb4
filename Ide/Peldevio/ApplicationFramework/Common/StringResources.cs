namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// The message texts the brush converter names. No text table is held: each text is its own
    /// name.
    /// </summary>
    internal static class StringResources
    {
        public const string BrushConversionError = nameof(BrushConversionError);

        public const string UnExpectedCompareResult = nameof(UnExpectedCompareResult);
    }
}
