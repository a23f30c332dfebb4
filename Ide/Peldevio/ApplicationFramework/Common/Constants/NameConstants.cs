namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Reserved names of the screen alias model.
    /// </summary>
    public static class NameConstants
    {
        /// <summary>
        /// The name of the alias instance that stands for the alias definitions themselves (their
        /// default values) rather than for one instance. No code shows another value, so it is the
        /// member's own name.
        /// </summary>
        public const string AliasDefinitionName = "AliasDefinitionName";
    }
}
