namespace MacroExtensions.Interface
{

    /// <summary>
    /// The constants used by the Macro Extensions
    /// </summary>
    public class MacroConstantsCF
    {
        /// <summary>
        /// The name of the Global Macro displayed in the form "Macros.displayName
        /// </summary>
        public const string GlobalMacroFunctionDisplayName = "GlobalMacroFunctionDisplayName";
    }
}
