namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    using Peldevio.ApplicationFramework.Common.Constants;

    /// <summary>
    /// The alias instance that holds the data set of the alias definitions (their default values):
    /// the cross reference reports default values only for it, and the reference updater rewrites
    /// the definition's default value when it meets it, so it carries the reserved definition name.
    /// </summary>
    internal static class DatasetInstanceFeature
    {
        public const string InstanceName = NameConstants.AliasDefinitionName;
    }
}
