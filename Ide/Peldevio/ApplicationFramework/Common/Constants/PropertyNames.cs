namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Property names the designer import files its converted texts under.
    /// No code in the repository shows this name, so it stands for its own member name.
    /// </summary>
    public static class PropertyNames
    {
        public const string TextSettings = "TextSettings";
    }
}
