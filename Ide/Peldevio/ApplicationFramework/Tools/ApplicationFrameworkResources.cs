namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// The string resources the tools take their display names from. No resource text ships with
    /// the tools, so a lookup hands back the name it is given.
    /// </summary>
    public static class ApplicationFrameworkResources
    {
        public const string ToolAlias = nameof(ToolAlias);
        public const string ToolBacklight = nameof(ToolBacklight);

        public static readonly ResourceStrings MyResources = new ResourceStrings();

        public sealed class ResourceStrings
        {
            public string GetString(string name)
            {
                return name;
            }
        }
    }
}
