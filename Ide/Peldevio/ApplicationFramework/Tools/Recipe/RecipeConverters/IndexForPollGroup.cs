namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    /// <summary>
    /// Index in the global controller's poll groups (five by default) for an address's poll
    /// group marker (":S", ":M", ":L"); an address without a marker takes group 0.
    /// </summary>
    public enum IndexForPollGroup
    {
        Fast = 1,
        Normal = 2,
        Ondemand = 3
    }
}
