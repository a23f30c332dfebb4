namespace Core.Engine.DI.Configuration
{
    /// <summary>
    /// Macros a module configuration's path may hold.
    /// </summary>
    public static class MacroPathSupport
    {
        /// <summary>
        /// Stands for the directory the application starts from (the MEF catalog service replaces it).
        /// </summary>
        public const string SharedDirectoryMacro = "$(SharedDirectory)";
    }
}
