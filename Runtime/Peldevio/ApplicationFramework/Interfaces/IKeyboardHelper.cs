/*
 * Drives the on-screen keyboard: it sends keys, shows full, numeric or hex-numeric layouts at a
 * given rectangle, hides or closes the keyboard, and sets the edit text and selection. It also
 * lists the available and system-default layouts, looks a layout up by name, sets the Windows
 * on-screen layout, and checks or changes the preloaded IME.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IKeyboardHelper
  {
    void SendKeys(string key);
    /// <summary>
    /// Each layout kind has three overloads, taking an asterisk flag, a full data object, or the
    /// rectangle alone.
    /// </summary>
    void ShowFullKeyboard(Rectangle rectangle, bool showAsAsterix);
    void ShowFullKeyboard(Rectangle rectangle, IKeyboardHelperData keyboardHelperData);
    void ShowFullKeyboard(Rectangle rectangle);
    void ShowNumericKeyboard(Rectangle rectangle, bool showAsAsterix);
    void ShowNumericKeyboard(Rectangle rectangle, IKeyboardHelperData keyboardHelperData);
    void ShowNumericKeyboard(Rectangle rectangle);
    void ShowNumericHexKeyboard(Rectangle rectangle, bool showAsAsterix);
    void ShowNumericHexKeyboard(Rectangle rectangle, IKeyboardHelperData keyboardHelperData);
    void ShowNumericHexKeyboard(Rectangle rectangle);
    void HideKeyboard();
    void CloseKeyboard();
    void ClearKeyboardLayouts();
    void SetEditText(string newText, int selStart, int selEnd);
    IEnumerable<IKeyboardLayoutInfo> KeyboardLayouts { get; }
    IEnumerable<IKeyboardLayoutInfo> SystemDefaultKeyboardLayouts { get; }
    IKeyboardLayoutInfo GetKeyboardLayout(string layoutName);
    void SetWindowsOnScreenKeyboardLayout(IKeyboardLayoutInfo keyboardLayoutInfo);
    bool IsChangeOfPreloadedImeNeeded(IKeyboardLayoutInfo keyboardLayoutInfo);
    bool TryChangePreloadedIme(IKeyboardLayoutInfo keyboardLayoutInfo, bool askUserForPermission);
  }
}
