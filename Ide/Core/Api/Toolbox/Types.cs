namespace Core.Api.Toolbox
{
    /// <summary>
    /// Names of the designer types the IDE looks up with <see cref="System.Type.GetType(string)"/>
    /// from its own assembly.
    /// </summary>
    public static class Types
    {
        /// <summary>
        /// The screen designer's root component (the name the serialization converters use for it).
        /// </summary>
        public const string ScreenRootComponent = "Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen";
    }
}
