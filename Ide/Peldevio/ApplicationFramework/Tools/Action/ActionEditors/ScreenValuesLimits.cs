namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// Length limits of the values the action editors take in.
    /// </summary>
    internal static class ScreenValuesLimits
    {
        /// <summary>
        /// The limit used when the action writes the object's own connected tag, whose size is not
        /// known here. No code shows a fixed length, so it is 0: the text box's "no limit", as the
        /// editor uses for a tag that is not a string.
        /// </summary>
        public const int MaxLengthTag = 0;
    }
}
