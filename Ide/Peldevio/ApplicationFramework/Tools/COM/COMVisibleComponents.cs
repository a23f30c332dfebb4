namespace Peldevio.ApplicationFramework.Tools.COM
{
    /// <summary>
    ///     Class hosting all necesassary GUIDs to register            
    /// </summary> 
    internal static class COMVisibleComponents
    {
        /// <summary>
        /// Registration GUIDs must stay unchanged, because registered COM clients find the
        /// components by these values.
        /// </summary>
        public const string ComComponent = "979F085E-5334-11D5-BB84-00609763D82E";
        public const string VBScriptComponent = "F3433772-749A-11D6-BC0B-0002A531389F";
    }
}
