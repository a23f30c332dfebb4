namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// The older designer's names for a controller reached by broadcast.
    /// </summary>
    public static class BroadcastingConstants
    {
        /// <summary>
        /// The prog ID the older designer stores for a controller on the broadcast tag; no code shows
        /// its text, so it stands as its own name.
        /// </summary>
        public const string CommTiBroadcastTag = "CommTiBroadcastTag";
    }
}
