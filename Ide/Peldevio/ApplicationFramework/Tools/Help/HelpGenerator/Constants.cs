namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator
{
    /// <summary>
    /// The HTML writer's layout placeholders and its output folder setting key. No code shows
    /// their values, so they stand as the members are named.
    /// </summary>
    internal static class Constants
    {
        public const string TargetDir = nameof(TargetDir);

        internal static class Layout
        {
            public const string Sum = nameof(Sum);
            public const string AdvancedList = nameof(AdvancedList);
        }
    }
}
