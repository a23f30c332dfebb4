namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Names the key converter gives the function keys it imports and their actions.
    /// </summary>
    internal static class InformationImportConstants
    {
        // A function key is named after its key code (F1, F2, ...), so the older designer's key
        // number n stands for the key "F" + n.
        public const string ImportedFunctionKeyCodeNameWithPlaceHolder = "F{0}";

        // A function key's events: a press is the key going down.
        public const string PressEventName = "KeyDown";
        public const string DownEventName = "KeyDown";
        public const string UpEventName = "KeyUp";

        // A function key's screen jump hangs on its down.
        public const string StringNone = DownEventName;

        // No code in the repository shows these names, so each stands for its own member name.
        public const string JumpBackScreenActionClassName = "JumpBackScreenActionClassName";
        public const string ExecuteActionMacroName = "ExecuteActionMacroName";
    }
}
