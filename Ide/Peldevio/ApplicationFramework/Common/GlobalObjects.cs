namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// Names shared by the screen tools.
    /// </summary>
    public static class GlobalObjects
    {
        /// <summary>
        /// The control property that holds its name in the project.
        /// </summary>
        public const string PeldevioNameProperty = "PeldevioName";
    }
}
