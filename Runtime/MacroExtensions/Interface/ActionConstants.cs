namespace MacroExtensions.Interface
{
    /// <summary>
    /// Action Constants for the MacroActionService
    /// </summary>
    public class ActionConstants
    {
        /// <summary>
        /// Action for ButtonOnMacro
        /// </summary>
        public const string ButtonOnMacroActionResourceKey = "ButtonOnMacro";

        /// <summary>
        /// Display name of the ButtonOnMacro action.
        /// </summary>
        public const string ButtonOnMacroActionName = "Button On Macro";

        /// <summary>
        /// Action for ButtonOffMacro
        /// </summary>
        public const string ButtonOffMacroActionResourceKey = "ButtonOffMacro";

        /// <summary>
        /// Display name of the ButtonOffMacro action.
        /// </summary>
        public const string ButtonOffMacroActionName = "Button Off Macro";
    }
}
