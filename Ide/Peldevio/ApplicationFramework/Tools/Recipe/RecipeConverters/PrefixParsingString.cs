namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    /// <summary>
    /// The controller prefixes of an older recipe file's address and the controller names made of
    /// them. A default address names "Controller1" (see <see cref="Models.RecipeFileData.ControllerName"/>);
    /// the values no code shows are their own names.
    /// </summary>
    public static class PrefixParsingString
    {
        /// <summary>Controller name format: <see cref="Device"/> followed by the controller number.</summary>
        public const string SDevice = "{0}{1}";
        public const string Device = "Controller";
        public const string SException = "SException";
        public const string Exception = "Exception";
        public const string SBeckhoff = "SBeckhoff";
        public const string BeckhoffEGUDataType = "BeckhoffEGUDataType";
    }
}
