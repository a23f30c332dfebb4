namespace Peldevio.ApplicationFramework.Resources.Configuration
{
    /// <summary>
    /// Names of the project items the designer import writes converted scripts to.
    /// No code in the repository shows this name, so it stands for its own member name.
    /// </summary>
    public static class ComponentConfiguration
    {
        public const string ScreenName = "ScreenName";
    }
}
