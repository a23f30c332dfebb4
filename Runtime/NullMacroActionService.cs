using MacroExtensions.Interface;

/// <summary>
/// A macro action service that ignores all macro requests.
/// </summary>
internal class NullMacroActionService : IMacroActionService
{
    /// <summary>
    /// Does nothing.
    /// </summary>
    /// <param name="screenName">name of the screen that is currently active</param>
    /// <param name="buttonName">name of the button that has been pressed</param>
    void IMacroActionService.ButtonOnMacro(string screenName, string buttonName)
    {
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    /// <param name="screenName">name of the screen that is currently active</param>
    /// <param name="buttonName">name of the button that has been pressed</param>
    void IMacroActionService.ButtonOffMacro(string screenName, string buttonName)
    {
    }
}
